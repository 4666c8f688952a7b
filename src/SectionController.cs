/*
 * Section-select screen for the current LevelManager mode. Start may play a one-time firework
 * effect, builds one SectionItem per section in the level config and slides the items in from
 * alternating sides. After half a second the title and back button scale in. Back, by button or
 * Escape, and any section click both run exit. exit hides the coin UI and title, slides the items
 * out to the opposite sides, and only then loads Home or Level.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class SectionController : BaseController
{
    public Text title;
    public VerticalLayoutGroup group;
    public SectionItem sectionItemPrefab;
    public GameObject back;

    public GameObject p1;

    public GameObject p2;

    private static System.Action fr;
    private static System.Action fs;


    private List<SectionItem> allSections = new List<SectionItem>();

    // Use this for initialization
    public override void Start()
    {
        base.Start();

        // The flag is cleared before the effect plays, so the firework shows once each time the
        // flag is set.
        if (PrefManager.getSectionAnim(LevelManager.mode))
        {
            PrefManager.setSectionAnim(LevelManager.mode, false);
            StartCoroutine(showClearEffect());
        }

        StartCoroutine(initUI());
        StartCoroutine(showTitleAndBack());
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            backClick();
        }
    }

    IEnumerator initUI()
    {
        title.text = LevelManager.getModeName();
        title.gameObject.transform.localScale = Vector3.zero;
        back.gameObject.transform.localScale = Vector3.zero;

        // Each section whose index is at most the unlock index is unlocked; e.g. unlock index 2
        // unlocks sections 0, 1 and 2.
        int unlockIndex = PrefManager.getUnlockSection(LevelManager.mode);
        LevelConfig levelConfig = LevelManager.getLevelConfig();
        for (int i = 0; i < levelConfig.sections.Count; i++)
        {
            SectionItem item = Instantiate(sectionItemPrefab);
            item.transform.SetParent(group.transform);
            item.transform.localScale = Vector3.one;
            item.section = levelConfig.sections[i];
            item.unlocked = unlockIndex >= i;
            // goToLevel does not read which item was clicked; it only plays the exit and loads the
            // Level scene.
            item.GetComponent<Button>().onClick.AddListener(goToLevel);
            allSections.Add(item);
        }

        // Waiting a frame lets the layout group position the items before it is disabled. Their y
        // positions are kept, and the group no longer overrides the x changes below.
        yield return 0;
        group.enabled = false;

        group.gameObject.transform.localPosition = Vector3.zero;

        Vector3 temp = Vector3.zero;
        for (int i = 0; i < allSections.Count; i++)
        {
            temp = allSections[i].transform.localPosition;
            bool isLeft = i % 2 == 0;
            // Even-index items start left of the screen and odd-index items start right, each 20
            // further out per index; e.g. item 3 starts at x 2140. All of them then slide to x
            // 540.
            temp.x = isLeft ? -1000 - i * 20 : 2080 + i * 20;
            temp.z = 0;
            allSections[i].transform.localPosition = temp;
        }

        yield return 0;
        for (int i = 0; i < allSections.Count; i++)
        {
            allSections[i].transform.DOLocalMoveX(540, 0.5f);
        }

        
    }

    IEnumerator showTitleAndBack()
    {
        yield return new WaitForSeconds(0.5f);
        
        // The title and back button were scaled to zero in initUI, and here they grow back over
        // 0.17 seconds.
        title.gameObject.transform.DOScale(Vector3.one, 0.17f);
        back.gameObject.transform.DOScale(Vector3.one, 0.17f);
    }

    IEnumerator showClearEffect()
    {
        p1.SetActive(true);
        SoundManager.Instance.playSound(SoundManager.Sound.firework);
        
        yield return new WaitForSeconds(0.3f);
        
        p2.SetActive(true);
        SoundManager.Instance.playSound(SoundManager.Sound.firework);
    }

    public void backClick()
    {
        StartCoroutine(exit(()=>
        {
            SceneHelper.load(SceneHelper.Scene.Home);
        }));
    }

    private void goToLevel()
    {
        StartCoroutine(exit(()=>
        {
            SceneHelper.load(SceneHelper.Scene.Level);
        }));
    }

    /// <summary>
    /// Shrinks the title and back button over 0.1 seconds, then sends even items right and odd
    /// items left, the reverse of their entry, over 0.3 seconds. afterExit runs after both waits,
    /// so the scene loads once the animation has played.
    /// </summary>
    private IEnumerator exit(System.Action afterExit)
    {
        CoinManager.Instance.setUIActive(false);

        title.gameObject.transform.DOScale(Vector3.zero, 0.1f);
        back.gameObject.transform.DOScale(Vector3.zero, 0.1f);

        yield return new WaitForSeconds(0.1f);

        for (int i = 0; i < allSections.Count; i++)
        {
            bool isLeft = i % 2 == 0;
            allSections[i].transform.DOLocalMoveX(isLeft ? 2080 + i * 20 : -1000 - i * 20, 0.3f);
        }
        yield return new WaitForSeconds(0.3f);
        
        afterExit();
    }
}
