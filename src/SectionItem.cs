/*
 * Shows one section in the list: its name, progress as "n/total", a cup when n equals the total,
 * and a lock when the section is not unlocked. A locked item's button is made non-interactable,
 * and its texts and lock image take the button's disabled alpha. section and unlocked have to be
 * set before Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class SectionItem : MonoBehaviour
{
    public Section section;

    public Text name;
    public Text progress;
    public GameObject cup;
    public Image lockImg;

    public bool unlocked;

    void Start()
    {
        name.text = section.name;
        // The displayed count is the stored value plus one; e.g. a stored 9 with 10 levels shows
        // "10/10" and the cup.
        int passLevel = PrefManager.getPassedLevel(LevelManager.mode, section.id) + 1;
        progress.text = passLevel + "/" + section.levelCount;
        cup.SetActive(passLevel == section.levelCount);
        Button btn = GetComponent<Button>();
        btn.interactable = unlocked;
        lockImg.gameObject.SetActive(!unlocked);
        if (!unlocked)
        {
            Color temp = name.color;
            // Only the alpha is taken from disabledColor, so each element keeps its own colour.
            temp.a = btn.colors.disabledColor.a;
            name.color = temp;
            temp = progress.color;
            temp.a = btn.colors.disabledColor.a;
            progress.color = temp;
            temp = lockImg.color;
            temp.a = btn.colors.disabledColor.a;
            lockImg.color = temp;
        }
    }

    /// <summary>
    /// Records this item's section in LevelManager as the one to open.
    /// </summary>
    public void onClick()
    {
        LevelManager.section = section.id;
    }
}
