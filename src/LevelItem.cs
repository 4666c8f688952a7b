/*
 * Shows one level cell. The caller sets level, section and sectionUnlocked and then calls refresh,
 * which sets the number text, progress lock, purchase lock and stars from PrefManager. A
 * MODE_UNLOCKED message clears the purchase lock and reapplies the progress check without
 * redrawing the stars.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelItem : MonoBehaviour {
    public Text levelTxt;
    public GameObject star;
    public Image[] stars;
    public Image bg;
    public GameObject lockImg;
    public Sprite locked;
    public Sprite unlocked;
    public Color colorLocked;
    public Color colorUnlocked;

    [HideInInspector]
    public int level;
    [HideInInspector]
    public string section;
    [HideInInspector]
    public  bool sectionUnlocked;

    /// <summary>
    /// Read by LevelController2.play and onClick to route a click to the unlock dialog.
    /// </summary>
    public bool isLevelLocked = false;

    private void Awake() {
        MessageManager.instance.Subscribe(MessageManager.Event.MODE_UNLOCKED, setUnlocked);
    }

    private void OnDestroy() {
        MessageManager.instance.Unsubscribe(MessageManager.Event.MODE_UNLOCKED, setUnlocked);
    }

    // Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}


    public void OnSpawned() {
        transform.localScale = Vector3.one;//重置大小
    }

    public void refresh() {
        // The displayed number is one-based: level 0 shows "1".
        levelTxt.text = (level + 1) + "";

        int levelPassed = PrefManager.getPassedLevel(LevelManager.mode, section);
        // A level is playable up to one past the passed value: with levelPassed = 2, level 3 is
        // enabled and level 4 is disabled.
        if (!sectionUnlocked || level > levelPassed + 1) {
            GetComponent<Button>().interactable = false;
            levelTxt.color = colorLocked;
            bg.overrideSprite = locked;
        }else{
            GetComponent<Button>().interactable = true;
            levelTxt.color = colorUnlocked;
            bg.overrideSprite = unlocked;
        }

        //判断是否全局解锁
        if (!PrefManager.isModeUnlocked(LevelManager.mode)) {
            int sectionIndex = DataManager.getSectionIndex(LevelManager.mode, section);//咱当前章节序列号
            // While the mode is not bought, only levels 0–4 of the section at index 0 stay free;
            // every other level gets the lock icon.
            if (sectionIndex != 0 || level >= 5) {//只有第一章 前5关免费
                lockImg.SetActive(true);
                // The button is forced back on even if the progress check disabled it, so the
                // click can open the unlock dialog.
                GetComponent<Button>().interactable = true;
                isLevelLocked = true;
                levelTxt.color = colorLocked;
                bg.overrideSprite = locked;
            } else {
                lockImg.SetActive(false);
                isLevelLocked = false;
            }
        } else {
            lockImg.SetActive(false);
            isLevelLocked = false;
        }


        // A stored count of 0 hides the star group; for example 2 shows stars[0] and stars[1] and
        // hides stars[2].
        int star = PrefManager.getLevelStar(LevelManager.mode, section, level);
        if (star != 0) {//通关过的关卡
            this.star.SetActive(true);
            for (int i = 0; i < 3; i++) {
                stars[i].gameObject.SetActive(i < star);//设置每一个星星
            }
        } else {
            this.star.SetActive(false);//重置为不显示
        }
    }


    /// <summary>
    /// A locked level opens the ModeUnlock2 dialog for the current mode; any other level starts
    /// directly at its section and index.
    /// </summary>
    public void onClick() {
        if (isLevelLocked) {
            DialogModeUnlock2 dialog = DialogController.instance.GetDialog(DialogType.ModeUnlock2) as DialogModeUnlock2;
            dialog.mode = LevelManager.mode;
            DialogController.instance.ShowDialog(dialog, DialogShow.REPLACE_CURRENT);
            return;
        }
        LevelManager.level = level;
        LevelManager.section = section;
        LevelManager.playGame();
    }

    /// <summary>
    /// The mode argument is ignored, so any unlock message clears this item's purchase lock.
    /// </summary>
    private void setUnlocked(GameMode mode) {
        lockImg.SetActive(false);
        isLevelLocked = false;

        int levelPassed = PrefManager.getPassedLevel(LevelManager.mode, section);
        // Only the button is disabled on this branch; the text color and sprite keep whatever
        // refresh last set.
        if (!sectionUnlocked || level > levelPassed + 1) {
            GetComponent<Button>().interactable = false;
        } else {
            levelTxt.color = colorUnlocked;
            bg.overrideSprite = unlocked;
        }
    }
}
