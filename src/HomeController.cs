/*
 * Drives the mode-select home screen, where a pager shows four modes and the page index equals the
 * index in the modes list. On start it pages to the last played mode and sets the lock badges from
 * PrefManager state. If SOKOBAN is unlocked but its unlock has not yet been shown, a 0.8 s timer
 * scrolls to it, and the page-change handler then plays the unlock animation once. Message
 * handlers set the chosen mode and call enterGameMode, which checks locks before starting a game.
 */
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using UnityEngine.UI;

public class HomeController : BaseController {

    public Image boxLock;
    public Image mirrorLock;
    public Image galaxyLock;
    public PageView viewPager;
    public Sprite lockFreeTry;
    public Sprite locked;
    public GameObject unlockAnim;

    /// <summary>
    /// Set once enterGameMode passes its lock checks and never reset, so later calls on this
    /// instance return before starting anything.
    /// </summary>
    private bool playClicked = false;

    private GameMode modeSelect;


    /// <summary>
    /// The order must match the pager's page order, because onPageChanged and init convert between
    /// page index and mode through this list.
    /// </summary>
    List<GameMode> modes = new List<GameMode>();

    /// <summary>
    /// Set only by the init timer, so the unlock animation plays when the pager lands on SOKOBAN
    /// through that automatic scroll and not on a user swipe.
    /// </summary>
    private bool showBoxUnlockAnim = false;

    /// <summary>
    /// Kept so OnDestroy can cancel the delayed scroll if this object is destroyed before 0.8 s
    /// pass.
    /// </summary>
    private Timer timerBoxAnim;

    private void Awake() {
        // Each subscription here is removed in OnDestroy with the same handler.
        MessageManager.instance.Subscribe(MessageManager.Event.MODE_UNLOCKED, onFullyUnlockMode);
        MessageManager.instance.Subscribe(MessageManager.Event.MODE_FREE_TRAIL, onModeFreeTrail);
        MessageManager.instance.Subscribe(MessageManager.Event.BOX_UNLOCKDESC_GO, onBoxUnlockDescGo);
        MessageManager.instance.Subscribe(MessageManager.Event.MISSION_MODE_GO, onMissionModeGo);

        modes.Add(GameMode.CLASSIC);
        modes.Add(GameMode.SOKOBAN);
        modes.Add(GameMode.MIRROR);
        modes.Add(GameMode.GALAXY);
        viewPager.OnPageChanged += onPageChanged;
    }

    private void OnDestroy() {
        MessageManager.instance.Unsubscribe(MessageManager.Event.MODE_UNLOCKED, onFullyUnlockMode);
        MessageManager.instance.Unsubscribe(MessageManager.Event.MODE_FREE_TRAIL, onModeFreeTrail);
        MessageManager.instance.Unsubscribe(MessageManager.Event.BOX_UNLOCKDESC_GO, onBoxUnlockDescGo);
        MessageManager.instance.Unsubscribe(MessageManager.Event.MISSION_MODE_GO, onMissionModeGo);
        if (timerBoxAnim != null) {
            timerBoxAnim.Cancel();
        }
    }

    // Use this for initialization
	public override void Start () {
        base.Start();
        init();
	}
	
	// Update is called once per frame
	void Update () {

	}

    private void init() {
        modeSelect = PrefManager.getLastPlayMode();
        int index = modes.IndexOf(modeSelect);
        viewPager.pageTo(index);
        setModeLockStatus();

        // The flag stored by setBoxUnlockShowed makes this scroll and animation happen only on the
        // first visit after SOKOBAN unlocks.
        if (PrefManager.isModeUnlocked(GameMode.SOKOBAN) && !PrefManager.isBoxUnlockShowed()) {
            timerBoxAnim = Timer.Register(0.8f, () => {
                showBoxUnlockAnim = true;
                viewPager.smoothPageTo(modes.IndexOf(GameMode.SOKOBAN));
            });
        }
    }

    private void onPageChanged(int index) {
        modeSelect = modes[index];

        // Clearing the flag first means a later return to this page does not replay the animation.
        if (modeSelect == GameMode.SOKOBAN && showBoxUnlockAnim) {
            showBoxUnlockAnim = false;
            // Stored before the badge is hidden, so setModeLockStatus keeps the box badge hidden
            // on later visits.
            PrefManager.setBoxUnlockShowed();
            boxLock.gameObject.SetActive(false);
            showUnlockAnim();
        }
    }



    /// <summary>
    /// For MIRROR and GALAXY, an unlocked mode hides its badge, a free-try mode shows the
    /// lockFreeTry sprite, and any other mode shows the locked sprite. The box badge depends only
    /// on whether its unlock animation was shown, not on the unlock state.
    /// </summary>
    private void setModeLockStatus() {
        //3
        if (PrefManager.isModeUnlocked(GameMode.MIRROR)) {//MIRROR
            mirrorLock.gameObject.SetActive(false);
        }
        else if (PrefManager.isModeFreeTry(GameMode.MIRROR)) {
            mirrorLock.overrideSprite = lockFreeTry;
        }
        else {
            mirrorLock.overrideSprite = locked;
        }


        //4
        if (PrefManager.isModeUnlocked(GameMode.GALAXY)) {//GALAXY
            galaxyLock.gameObject.SetActive(false);
        }
        else if (PrefManager.isModeFreeTry(GameMode.GALAXY)) {
            galaxyLock.overrideSprite = lockFreeTry;
        }
        else {
            galaxyLock.overrideSprite = locked;
        }

        //2
        boxLock.gameObject.SetActive(!PrefManager.isBoxUnlockShowed());
    }

    private void onFullyUnlockMode(GameMode mode) {
        setModeLockStatus();
        Animator anim = showUnlockAnim();
        // Waits for the first clip of the spawned animation plus 0.6 s before entering the game,
        // for example 1.4 + 0.6 = 2.0 s.
        Timer.Register(anim.runtimeAnimatorController.animationClips[0].length + 0.6f, () => {
            //进入游戏
            enterGameMode();
        });
    }

    private void onModeFreeTrail(GameMode mode) {
        setModeLockStatus();
        enterGameMode();
    }

    /// <summary>
    /// This message always switches to CLASSIC before entering, whatever page is selected.
    /// </summary>
    private void onBoxUnlockDescGo() {
        modeSelect = GameMode.CLASSIC;
        enterGameMode();
    }

    private void onMissionModeGo(GameMode mode) {
        modeSelect = mode;
        enterGameMode();
    }

    public void enterGameMode() {
        // A locked SOKOBAN gets its own description dialog, even when a free try is available.
        if (modeSelect == GameMode.SOKOBAN && !PrefManager.isModeUnlocked(modeSelect)) {
            DialogController.instance.ShowDialog(DialogType.BoxUnlockDesc, DialogShow.REPLACE_CURRENT);
            return;
        }
        // Any other mode that is neither unlocked nor on free try opens the unlock dialog set to
        // that mode, and no game starts.
        if (!PrefManager.isModeUnlocked(modeSelect) && !PrefManager.isModeFreeTry(modeSelect)) {
            //显示解锁模式框
            DialogModeUnlock dialog = DialogController.instance.GetDialog(DialogType.ModeUnlock) as DialogModeUnlock;
            dialog.mode = modeSelect;
            DialogController.instance.ShowDialog(dialog, DialogShow.REPLACE_CURRENT);
            return;
        }
        if (playClicked) {
            return;//只能响应一次，否则可能会点击当前背景从而打开其他界面
        }
        playClicked = true;
        LevelManager.mode = modeSelect;
        enterGame();
    }

    private void enterGame() {
        // With no passed levels the game starts at level 0 of the mode's first section; otherwise
        // the level-select scene loads.
        if (DataManager.getPassedLevelCount(LevelManager.mode) == 0) {
            LevelManager.section = DataManager.getSection(LevelManager.mode, 0).id;
            LevelManager.level = 0;
            LevelManager.playGame();
        } else {
            SceneHelper.load(SceneHelper.Scene.Level);
        }
    }

    private Animator showUnlockAnim() {
        SoundManager.Instance.playSound(SoundManager.Sound.mode_unlock);
        // The spawned prefab's canvas is bound to the main camera, and its Animator is returned so
        // the caller can read the clip length.
        GameObject anim = Instantiate(unlockAnim);
        anim.GetComponent<Canvas>().worldCamera = Camera.main;
        return anim.GetComponent<Animator>();
    }

}
