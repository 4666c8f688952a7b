/*
 * One clickable tile of the level editor grid. Each click advances clickCount, shows the matching
 * sprite and reports the resulting click type to its Generator, which turns those types into level
 * vertices. Equality and hashing use only the integer grid position.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenCell : MonoBehaviour, System.IEquatable<GenCell>
{
    public Sprite[] types;

    [HideInInspector]
    public Generator controller;
    [HideInInspector]
    public int index;
    [HideInInspector]
    public int type; //0 main 1 simulation
    [HideInInspector]
    public Vector2 pos;

    private int clickCount;
    private Image img;

    private void Awake()
    {
        img = GetComponent<Image>();
    }

    private void Start()
    {

    }

    private void Update()
    {

    }

    public void onClick()
    {
        clickCount++;
        // If a rule below replaces the status, the sprite shown here is replaced too, and
        // controller receives the new value because it is read after setStatus.
        img.overrideSprite = types[clickCount % types.Length];

        //终点按钮不能用在main格子上
        if (getClickType() == 4 && type == 0)
        {
            setStatus(6);
        }

        //箱子按钮只能在推箱子模式的simulation格子上使用
        if (getClickType() == 5 && type == 1 && Generator.Instance.mode != GameMode.SOKOBAN)
        {
            setStatus(6);
        }

        //非传送机关恢复白色
        if (getClickType() != 2)
        {
            setColor(Color.white);
        }

        controller.onTypeChange(this, clickCount % types.Length);
    }

    public void setNormal()
    {
        clickCount = 0;
        img.overrideSprite = types[0];
    }

    public int getClickType()
    {
        return clickCount % types.Length;
    }

    public void refresh()
    {
        img.overrideSprite = types[clickCount % types.Length];
    }

    public void setStatus(int clickCount)
    {
        this.clickCount = clickCount;
        img.overrideSprite = types[clickCount % types.Length];
    }

    public void setColor(Color color)
    {
        img.color = color;
    }

    #region Iquatable
    /// <summary>
    /// Only pos is compared, not type, so a main cell and a simulation cell at the same coordinates
    /// are equal; the editor keeps the two grids in separate lists.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj == null) return false;
        GenCell objAsPart = obj as GenCell;
        if (objAsPart == null) return false;
        else return Vector2Extention.getIntX(objAsPart.pos) == Vector2Extention.getIntX(pos) && Vector2Extention.getIntY(objAsPart.pos) == Vector2Extention.getIntY(pos);
    }

    public override int GetHashCode()
    {
        // For example, pos (3, 7) hashes to 3007.
        return Vector2Extention.getIntX(pos) * 1000 + Vector2Extention.getIntY(pos);
    }

    public bool Equals(GenCell other)
    {
        if (other == null) return false;
        return Vector2Extention.getIntX(other.pos) == Vector2Extention.getIntX(pos) && Vector2Extention.getIntY(other.pos) == Vector2Extention.getIntY(pos);
    }

    #endregion Iquatable
}
