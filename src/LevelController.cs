/*
 * Builds the scrolling level-select list for the current mode. It creates one section prefab per
 * configured section and fills it with level items taken from the "Cache" pool. Grid and section
 * heights are computed from the level count, and after one frame the content scrolls to the first
 * unpassed level. Pooled items are tracked in leveItemCache and returned to the pool before the
 * next scene loads. Start also plays a one-time firework effect when the mode's section-animation
 * flag is set, and records the mode as last played.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;

public class LevelController : BaseController {

    public Text title;
    public VerticalLayoutGroup group;
    public ScrollRect scroller;
    public GameObject PrefabSection;
    public LevelItem PrefabLevelItem;
    public GameObject p1;
    public GameObject p2;

    /// <summary>
    /// The key is a running level index across all sections, so it lines up with the mode-wide
    /// passed-level count used for scrolling.
    /// </summary>
    private Dictionary<int, GameObject> leveItemCache = new Dictionary<int, GameObject>();

    private void Awake() {
        SceneAnimCoverManager.Instance.actionBeforeLoadScene += actionBeforeLoadScene;
    }

    private void OnDestroy() {
        SceneAnimCoverManager.Instance.actionBeforeLoadScene -= actionBeforeLoadScene;
    }

    /// <summary>
    /// Items are deactivated and despawned under the pool's own transform, so they leave this
    /// scene's hierarchy and can be reused.
    /// </summary>
    private void actionBeforeLoadScene() {
        foreach (KeyValuePair<int, GameObject> pair in leveItemCache) {
            pair.Value.SetActive(false);
            PoolManager.Pools["Cache"].Despawn(pair.Value.transform, PoolManager.Pools["Cache"].transform);
        }
    }

    // Use this for initialization
    public override void Start() {
        base.Start();
        // The flag is cleared before the effect starts, so it plays only once per time it is set.
        if (PrefManager.getSectionAnim(LevelManager.mode)) {
            PrefManager.setSectionAnim(LevelManager.mode, false);
            StartCoroutine(showClearEffect());
        }
        StartCoroutine(initUI());
        PrefManager.setLastPlayMode(LevelManager.mode);
    }

    // Update is called once per frame
    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            backClick();
        }
    }

    IEnumerator initUI() {
        scroller.verticalNormalizedPosition = 1f;
        title.text = LevelManager.getModeName();
        LevelConfig config = LevelManager.getLevelConfig();
        int unlockIndex = PrefManager.getUnlockSection(LevelManager.mode);

        int levelIndex = 0;
        for (int i = 0; i < config.sections.Count; i++) {
            GameObject section = Instantiate(PrefabSection);
            Section se = config.sections[i];
            GridLayoutGroup grid = section.transform.Find("level").GetComponent<GridLayoutGroup>();
            Text secName = section.transform.Find("name").GetComponent<Text>();
            secName.text = se.name;

            //添加单元关卡
            for (int j = 0; j < se.levelCount; j++) {
                LevelItem item = (LevelItem)PoolManager.Pools["Cache"].Spawn("levelItem").GetComponent<LevelItem>();
                item.transform.SetParent(grid.transform);
                // A section is unlocked when its position is at or below the stored unlock index.
                item.sectionUnlocked = unlockIndex >= i;
                item.level = j;
                item.section = se.id;
                item.refresh();

                // Example: sections with 12 and 8 levels give keys 0–11 and then 12–19.
                leveItemCache.Add(levelIndex, item.gameObject);
                levelIndex++;
            }
            //调整关卡大小
            int line = (se.levelCount + 3) / 4;
            float ss = grid.cellSize.y;
            // Example: a cell height of 200, spacing of 20, 3 rows and padding of 10 + 10 give 600
            // + 40 + 20 = 660.
            float height = ss * line + grid.spacing.y * (line - 1) + grid.padding.top + grid.padding.bottom;
            Vector2 sizeDelta = grid.GetComponent<RectTransform>().sizeDelta;
            sizeDelta.y = height;
            grid.GetComponent<RectTransform>().sizeDelta = sizeDelta;

            sizeDelta = section.GetComponent<RectTransform>().sizeDelta;
            // The section's height is the grid height plus the height of the name label.
            sizeDelta.y = height + secName.GetComponent<RectTransform>().rect.height;
            section.GetComponent<RectTransform>().sizeDelta = sizeDelta;
            //调整章节大小
            section.transform.SetParent(group.transform);
            section.transform.localScale = Vector3.one;
        }

        // Waits one frame so the layout groups assign positions before they are read below.
        yield return 0;
        
        int levelPassed = DataManager.getPassedLevelCount(LevelManager.mode);

        // The passed count is the index of the next level; when every level is passed no such key
        // exists, and the scroll position stays at the top.
        if (leveItemCache.ContainsKey(levelPassed)) {
            RectTransform bg = leveItemCache[levelPassed].transform as RectTransform;
            // Adds the y offsets of the item, its grid and its section to get the item's position
            // inside the scroll content.
            float ss = bg.anchoredPosition.y + (bg.parent as RectTransform).anchoredPosition.y + (bg.parent.parent as RectTransform).anchoredPosition.y;

            // Example: ss = -2000 and an item height of 200 give 2000 - 960 + 100 = 1140, which is
            // then clamped to the range from 0 to content height minus 1920.
            float contentY = ss * -1 - 960 + bg.sizeDelta.y / 2;
            if (contentY< 0) {
                contentY = 0;
            }
            if (contentY > scroller.content.sizeDelta.y - 1920) {
                contentY = scroller.content.sizeDelta.y - 1920;
            }
            scroller.content.anchoredPosition = Vector2.up * contentY;
        }


        
    }

    public void backClick() {
        SceneHelper.load(SceneHelper.Scene.Home);
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("From", "levelselect");
        AnalyticsImp.LogAppEvent("gameplay_home", parameters);
    }

    IEnumerator showClearEffect() {
        yield return new WaitForSeconds(0.1f);
        p1.SetActive(true);
        SoundManager.Instance.playSound(SoundManager.Sound.firework);
        yield return new WaitForSeconds(0.3f);
        p2.SetActive(true);
        SoundManager.Instance.playSound(SoundManager.Sound.firework);
    }
}
