// Stand-in for the Unity engine's UnityEngine.UI layout groups: every frame GridLayoutGroup places its
// active children in rows and columns (cellSize + spacing apart, the grid centred in the padded rect,
// filled row by row from the upper left) and VerticalLayoutGroup stacks them from the top.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour, IEngineLayout
    {
        public RectOffset padding = new RectOffset();

        public abstract void DoLayout();

        protected List<RectTransform> ActiveChildren()
        {
            List<RectTransform> list = new List<RectTransform>();
            foreach (Transform t in transform)
                if (t.gameObject.activeSelf && t is RectTransform r) list.Add(r);
            return list;
        }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
        public Constraint constraint;
        public int constraintCount = 2;

        public override void DoLayout()
        {
            List<RectTransform> cells = ActiveChildren();
            int n = cells.Count;
            if (n == 0) return;
            Rect area = ((RectTransform)transform).rect;
            float innerWidth = area.width - padding.left - padding.right, innerHeight = area.height - padding.top - padding.bottom;
            int columns = constraint == Constraint.FixedColumnCount ? constraintCount
                : constraint == Constraint.FixedRowCount ? (n + constraintCount - 1) / constraintCount
                : Mathf.FloorToInt((innerWidth + spacing.x + 0.001f) / (cellSize.x + spacing.x));
            columns = Mathf.Clamp(columns, 1, n);
            int rows = (n + columns - 1) / columns;
            // Unity's default UpperLeft alignment puts the grid against the upper-left padding.
            // This stub instead halves the spare space on each axis, so 40 spare units give 20 on
            // each side.
            float left = area.xMin + padding.left + (innerWidth - (columns * cellSize.x + (columns - 1) * spacing.x)) / 2;
            float top = area.yMax - padding.top - (innerHeight - (rows * cellSize.y + (rows - 1) * spacing.y)) / 2;
            for (int i = 0; i < n; i++)
            {
                RectTransform cell = cells[i];
                cell.sizeDelta = cellSize;
                cell.anchoredPosition = new Vector2(left + (i % columns) * (cellSize.x + spacing.x) + cellSize.x * cell.pivot.x,
                    top - (i / columns) * (cellSize.y + spacing.y) - cellSize.y * (1 - cell.pivot.y));
            }
        }
    }

    public class VerticalLayoutGroup : LayoutGroup
    {
        public float spacing;

        public override void DoLayout()
        {
            Rect area = ((RectTransform)transform).rect;
            float y = area.yMax - padding.top, middle = area.xMin + padding.left + (area.width - padding.left - padding.right) / 2;
            foreach (RectTransform child in ActiveChildren())
            {
                // Unity's VerticalLayoutGroup can size its children and places them by
                // childAlignment. This stub never resizes a child: it keeps each child's sizeDelta
                // and centres it across the width.
                Vector2 size = child.sizeDelta;
                child.anchoredPosition = new Vector2(middle + (child.pivot.x - 0.5f) * size.x, y - size.y * (1 - child.pivot.y));
                y -= size.y + spacing;
            }
        }
    }
}
