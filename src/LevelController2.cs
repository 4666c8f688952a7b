/*
 * Shows the levels of one section as a grid and animates it with DOTween scale tweens. Items and
 * the title start at zero scale, the items grow one per frame, and the title and back button pop
 * in after 0.5 s. Leaving by back or by a playable level runs exit, which hides the coin UI,
 * shrinks the title and back button, then shrinks every item. exit runs the given action after 0.4
 * s in all.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelController2 : BaseController {
    public GridLayoutGroup group;
    public Text title;
    public LevelItem levelItemPrefab;

    public GameObject back;

    private List<GameObject> allLevels = new List<GameObject>();

    // Use this for initialization
    public override void Start() {
        base.Start();
        StartCoroutine(initUI());
        StartCoroutine(showTitleAndBack());
    }

    // Update is called once per frame
    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            backClick();
        }
    }

    IEnumerator initUI() {
        // Starts at zero so showTitleAndBack can scale them up after 0.5 s.
        title.gameObject.transform.localScale = Vector3.zero;
        back.gameObject.transform.localScale = Vector3.zero;
        Section section = LevelManager.getSection();
        title.text = section.name;
        int unlockIndex = PrefManager.getUnlockSection(LevelManager.mode);
        int sectionIndex = DataManager.getSectionIndex(LevelManager.mode, section.id);
        for (int i = 0; i < section.levelCount; i++) {
            LevelItem item = Instantiate(levelItemPrefab);
            item.transform.SetParent(group.transform);
            item.transform.localScale = Vector3.zero;
            item.level = i;
            item.section = section.id;
            // Compares this section's index in the mode with the stored unlock index, the same
            // rule as the long level list.
            item.sectionUnlocked = unlockIndex >= sectionIndex;
            item.refresh();
            // item is declared inside the loop body, so each listener captures its own item.
            item.GetComponent<Button>().onClick.AddListener(() => play(item));
            allLevels.Add(item.gameObject);
        }
        yield return 0;
        // One tween starts per frame, so the items grow in sequence rather than all at once.
        for (int i = 0; i < allLevels.Count; i++) {
            allLevels[i].transform.DOScale(Vector3.one, 0.5f);
            yield return 0;
        }
    }

    IEnumerator showTitleAndBack() {
        yield return new WaitForSeconds(0.5f);
        title.gameObject.transform.DOScale(Vector3.one, 0.17f);
        back.gameObject.transform.DOScale(Vector3.one, 0.17f);
    }

    public void backClick() {
        StartCoroutine(exit(() => {
            SceneHelper.load(SceneHelper.Scene.Home);
        }));
    }

    private void play(LevelItem item) {
        // A locked item hands the click to LevelItem.onClick, which opens the unlock dialog for
        // the mode instead of leaving the screen.
        if (item.isLevelLocked) {
            item.onClick();
            return;
        }
        StartCoroutine(exit(()=> {
            LevelManager.level = item.level;
            LevelManager.section = item.section;
            LevelManager.playGame();
        }));
    }

    private IEnumerator exit(Action afterExit) {
        CoinManager.Instance.setUIActive(false, true);
        title.gameObject.transform.DOScale(Vector3.zero, 0.1f);
        back.gameObject.transform.DOScale(Vector3.zero, 0.1f);
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < allLevels.Count; i++) {
            allLevels[i].transform.DOScale(Vector3.zero, 0.3f);
        }
        // afterExit runs 0.1 + 0.3 = 0.4 s after exit starts, once the shrink tweens have had time
        // to finish.
        yield return new WaitForSeconds(0.3f);
        afterExit();
    }
}
