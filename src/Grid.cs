/*
 * Builds and animates the board view for a level from a two-dimensional vertex array indexed as
 * data[row, column]. init first returns everything from a previous build to the shared "Cache"
 * pool, then sizes the GridLayoutGroup so the board fits its rect. It spawns one cell per vertex,
 * keyed by position, pops the cells in, then overlays block and hole sprites and gives both holes
 * of each pair the same sprite. In galaxy mode each edge cell also gets wrap-around border markers
 * from showGalaxyBorder, kept in helpLine so their visibility can be toggled and saved. The three
 * caches are the only record of spawned objects, and actionBeforeLoadScene despawns them before a
 * scene load or a rebuild.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Random = UnityEngine.Random;

public class Grid : MonoBehaviour
{
    public GameObject cellNormal, cellBlock, cellHole, cellTransparent;        //方格预制
    public GameObject galaxy_border_angle, galaxy_border_line, galaxy_border_block_angle, galaxy_border_block_line;//星系边缘提示
    /// <summary>
    /// Sprites handed out in order, one per hole pair.
    /// </summary>
    public List<Sprite> holeSp;
    public Transform spriteParent;        //提示的parent

    /// <summary>
    /// Board being shown; the first dimension is the row count and the second the column count,
    /// matching how init sizes the layout and how showGalaxyBorder wraps positions.
    /// </summary>
    Vertex[,] data;
    /// <summary>
    /// Cell for each vertex position; Add throws on a repeated key, so every vertex in data needs a
    /// distinct position.
    /// </summary>
    private Dictionary<Vector2, GameObject> gridItemCache = new Dictionary<Vector2, GameObject>();
    /// <summary>
    /// Block and hole overlays, parented under spriteParent rather than under the cells.
    /// </summary>
    private List<GameObject> spriteCache = new List<GameObject>();
    /// <summary>
    /// Galaxy border markers; they sit under cells but are tracked here so the toggle and the
    /// cleanup can reach them.
    /// </summary>
    private List<GameObject> helpLine = new List<GameObject>();

    [HideInInspector]
    public float itemWidth;

    private bool showGalaxyHelpLine;


    #region 释放所有的缓存
    private void Awake()
    {
        // Subscribing in Awake and unsubscribing in OnDestroy keeps the scene manager from calling
        // this handler after the component is gone.
        SceneAnimCoverManager.Instance.actionBeforeLoadScene += actionBeforeLoadScene;
    }

    private void OnDestroy()
    {
        SceneAnimCoverManager.Instance.actionBeforeLoadScene -= actionBeforeLoadScene;
    }

    private void actionBeforeLoadScene()
    {
        // Each spawned object is hidden and returned to the Cache pool; the lists are not cleared
        // here, so init clears them right after calling this.
        foreach (var item in gridItemCache)
        {
            item.Value.SetActive(false);
            PathologicalGames.PoolManager.Pools["Cache"].Despawn(item.Value.transform,
                PathologicalGames.PoolManager.Pools["Cache"].transform);
        }
        foreach (var obj in spriteCache)
        {
            obj.SetActive(false);
            PathologicalGames.PoolManager.Pools["Cache"].Despawn(obj.transform,
                PathologicalGames.PoolManager.Pools["Cache"].transform);
        }
        foreach (var obj in helpLine)
        {
            obj.SetActive(false);
            PathologicalGames.PoolManager.Pools["Cache"].Despawn(obj.transform,
                PathologicalGames.PoolManager.Pools["Cache"].transform);
        }
    }
    #endregion
    
    //初始化所有方格
    public IEnumerator init(Vertex[,] data, Action finish)
    {
        // Returning the previous build's objects before clearing the caches keeps them from
        // staying in the hierarchy with no reference left to them.
        actionBeforeLoadScene();
        gridItemCache.Clear();
        spriteCache.Clear();
        helpLine.Clear();

        // Read once per build; markers spawned below start in this state.
        showGalaxyHelpLine = PrefManager.getGalaxyHelpLineVisibility();
        
        this.data = data;
        //根据格子数量，设置itemWidth
        GridLayoutGroup grid = GetComponent<GridLayoutGroup>();
        float parentWidth = (grid.gameObject.transform as RectTransform).rect.width;
        float parentHeight = (grid.gameObject.transform as RectTransform).rect.height;
        // If the parent is relatively wider than the board, height is the limiting side, so
        // columns are fixed and the size is solved from the height and the row count.
        if (parentWidth / parentHeight > data.GetLength(1) * 1f / data.GetLength(0))
        {
            grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            grid.constraintCount = data.GetLength(1);
            float scale = 15f;
            // Solves rows * w + (rows - 1) * w / 15 = available height for w, so the spacing is
            // one fifteenth of a cell. With 1000 units free and 8 rows, w = 15000 / 127 ≈ 118.1
            // and the spacing ≈ 7.87, which together fill the 1000 exactly.
            itemWidth = (parentHeight - grid.padding.top - grid.padding.bottom) * scale / ((scale + 1) * data.GetLength(0) - 1);
            // The size is capped at 156 and the spacing is taken from the capped size, so a board
            // with few rows ends up smaller than the space it has.
            if (itemWidth > 156)
            {
                itemWidth = 156;
            }
            float temp = itemWidth / scale;
            grid.spacing = new Vector2(temp, temp);
        }
        else
        {
            // Width-limited case: rows are fixed and the same formula is solved with the column
            // count and the horizontal padding.
            grid.constraint = GridLayoutGroup.Constraint.FixedRowCount;
            grid.constraintCount = data.GetLength(0);
            float scale = 15f;
            itemWidth = (parentWidth - grid.padding.right - grid.padding.left) * scale / ((scale + 1) * data.GetLength(1) - 1);
            if (itemWidth > 156)
            {
                itemWidth = 156;
            }
            float temp = itemWidth / scale;
            grid.spacing = new Vector2(temp, temp);
        }

        //等关卡信息初始化完成
        yield return new WaitForSeconds(0.33f);

        // cellSize is applied after the wait; itemWidth was set before it, and that is what
        // getItemScale and the border markers read.
        grid.cellSize = new Vector2(itemWidth, itemWidth);

        //关卡信息初始化完成后，开始初始化格子
        Dictionary<VertexHole, GameObject> holes = new Dictionary<VertexHole, GameObject>();
        for (int i = 0; i < data.GetLength(0); i++)
        {
            for (int j = 0; j < data.GetLength(1); j++)
            {
                Vertex v = data[i, j];
                GameObject obj = null;
                // Transparent vertices get their own cell prefab; every other kind, blocks and
                // holes included, gets a normal cell under its overlay.
                if (v is VertexTransparent)
                {
                    obj = PathologicalGames.PoolManager.Pools["Cache"].Spawn(cellTransparent.transform).gameObject;
                }
                else
                {
                    obj = PathologicalGames.PoolManager.Pools["Cache"].Spawn(cellNormal.transform).gameObject;
                }
                // Alpha is forced to 1 on each spawn, so a reused pooled cell is opaque whatever
                // alpha it was left with.
                Color colorTemp = obj.GetComponent<Image>().color;
                colorTemp.a = 1;
                obj.GetComponent<Image>().color = colorTemp;
                obj.transform.SetParent(this.transform);
                // Cells start at zero scale and are popped in by the tweens below.
                obj.transform.localScale = Vector3.zero;
                gridItemCache.Add(v.position, obj);
                // Border markers read data and itemWidth, both of which are set above this loop.
                if (LevelManager.mode == GameMode.GALAXY)
                {
                    showGalaxyBorder(obj, v);
                }
            }
        }

        // Waiting one frame lets the layout place the new cells before the overlay pass reads
        // their positions.
        yield return 0;

        //每个格子缩放动画
        foreach (var item in gridItemCache)
        {
            //每次生成的时间不同
            Timer.Register(UnityEngine.Random.Range(0f, 0.2f), () =>
            {
                // Each cell overshoots to 1.1 in 0.2 s, then settles to 1 in 0.05 s.
                item.Value.transform.DOScale(Vector3.one * 1.1f, 0.2f).OnComplete(() =>
                {
                    item.Value.transform.DOScale(Vector3.one, 0.05f);
                });
            });
        }
        // 0.45 s covers the slowest cell: a 0.2 s random delay plus 0.2 s plus 0.05 s.
        yield return new WaitForSeconds(0.45f);

        // Overlays live outside the layout, so they are scaled by hand to match the sized cells.
        Vector3 itemScale = getItemScale() * Vector3.one;
        for (int i = 0; i < data.GetLength(0); i++)
        {
            for (int j = 0; j < data.GetLength(1); j++)
            {
                Vertex v = data[i, j];
                GameObject tempObj = null;
                if (v is VertexBlock)
                {
                    tempObj = PathologicalGames.PoolManager.Pools["Cache"].Spawn(cellBlock.transform).gameObject;
                }
                else if (v is VertexHole)
                {
                    tempObj = PathologicalGames.PoolManager.Pools["Cache"].Spawn(cellHole.transform).gameObject;
                    holes.Add(v as VertexHole, tempObj);
                }
                // Only blocks and holes get an overlay; other vertices are skipped.
                if (tempObj == null)
                {
                    continue;
                }
                spriteCache.Add(tempObj);
                // The world position is copied from the cell that the first pass registered for
                // this position; SetParent afterwards keeps that world position.
                tempObj.transform.position = getCellByPos(v.position).transform.position;
                tempObj.transform.localScale = Vector3.zero;
                tempObj.transform.SetParent(spriteParent);
            }
        }
        List<Vertex> coloredHole = new List<Vertex>();
        int colorIndex = 0;
        // Holes come in pairs linked by target, and both ends get the same sprite. With A↔B and
        // C↔D, A and B get sprite 0 and C and D get sprite 1; when B comes up it is already listed
        // and is skipped. holeSp needs one sprite per pair, and every target must be a hole in
        // this grid or the lookup throws.
        foreach (var holeItem in holes)
        {
            if (!coloredHole.Contains(holeItem.Key))       //每一个洞，只生成一次
            {
                holeItem.Value.GetComponent<SpriteRenderer>().sprite = holeSp[colorIndex];
                holes[holeItem.Key.target].GetComponent<SpriteRenderer>().sprite = holeSp[colorIndex];
                coloredHole.Add(holeItem.Key);
                coloredHole.Add(holeItem.Key.target);
                colorIndex++;
            }
        }
        coloredHole.Clear();
        //每个提醒缩小
        spriteCache.Shuffle();
        foreach (var item in spriteCache)
        {
            item.transform.DOScale(itemScale, 0.2f).OnComplete(() =>
            {
                // Integer Random.Range excludes its upper bound, so the shake strength is 15 to
                // 24.
                item.transform.DOShakeRotation(0.1f, Random.Range(15, 25), 10, 90, true);
            });
            yield return 0;
        }
        yield return new WaitForSeconds(0.1f);
        // finish runs only after the last overlay has started scaling and a further 0.1 s has
        // passed.
        if (finish != null)
        {
            finish();
        }
    }

    //根据位置信息获取格子
    public GameObject getCellByPos(Vector2 pos)
    {
        // A position with no cell gives null rather than an exception.
        if (!gridItemCache.ContainsKey(pos))
        {
            return null;
        }
        return gridItemCache[pos];
    }

    public float getItemScale()
    {
        // Ratio of the laid-out cell size to the prefab's own width; a 200-wide prefab with
        // itemWidth 156 gives 0.78.
        return itemWidth / (cellNormal.transform as RectTransform).rect.width;
    }

    public float getItemDistanceInWorld()
    {
        // Uses the grid's first two children, which init adds as neighbouring cells in row order;
        // it needs at least two cells and a finished layout.
        return Vector3.Distance(transform.GetChild(0).position, transform.GetChild(1).position);
    }

    //修改星系辅助线可见性
    public void changeGalaxyHelpLineVisibility()
    {
        // Outside galaxy mode no markers are created, so the toggle and the saved preference are
        // left untouched.
        if (LevelManager.mode == GameMode.GALAXY)
        {
            showGalaxyHelpLine = !showGalaxyHelpLine;
            PrefManager.setGalaxyHelpLineVisibility(showGalaxyHelpLine);
            foreach (GameObject obj in helpLine)
            {
                obj.SetActive(showGalaxyHelpLine);
            }
        }
    }

    #region private
    //显示星系边缘提示
    private void showGalaxyBorder(GameObject parent, Vertex vertex, bool isGenLightBorder = true)
    {
        // Runs in two passes: with isGenLightBorder true it places the normal marker, then calls
        // itself with false to place the block marker. Block and transparent vertices skip the
        // first pass and go straight to the second.
        if (isGenLightBorder)
        {
            if (vertex is VertexBlock || vertex is VertexTransparent)
            {
                if (isGenLightBorder)
                {
                    showGalaxyBorder(parent, vertex, false);
                }
                return;
            }
        }

        // Only vertices on the outer edge can wrap; interior cells get no markers.
        if (vertex.position.getIntX() == 0 || vertex.position.getIntX() == data.GetLength(0) - 1 ||
            vertex.position.getIntY() == 0 || vertex.position.getIntY() == data.GetLength(1) - 1)
        {
            //x方向是横着的行 y方向是竪着的列
            Vector2 nextUpPos = vertex.position + Vector2Extention.Up;
            // A neighbour that falls off the board wraps to the opposite side; a neighbour that
            // stays on the board is left as it is.
            if (nextUpPos.getIntX() < 0)
            {
                nextUpPos.x = data.GetLength(0) - 1;
            }
            Vector2 nextDownPos = vertex.position + Vector2Extention.Down;
            if (nextDownPos.getIntX() >= data.GetLength(0))
            {
                nextDownPos.x = 0;
            }
            Vector2 nextLeftPos = vertex.position + Vector2Extention.Left;
            if (nextLeftPos.getIntY() < 0)
            {
                nextLeftPos.y = data.GetLength(1) - 1;
            }
            Vector2 nextRightPos = vertex.position + Vector2Extention.Right;
            if (nextRightPos.getIntY() >= data.GetLength(1))
            {
                nextRightPos.y = 0;
            }
            Vector2[] pos = { nextUpPos, nextDownPos, nextLeftPos, nextRightPos };
            Vector2 backDirection = Vector2.zero;
            foreach (Vector2 nextPos in pos)
            {
                // Neighbours at distance 1 are the ordinary ones and are ignored, so only links
                // across the edge count. On a 5×5 board, (0, 2) keeps only its wrapped neighbour
                // (4, 2), at distance 4. A board 1 or 2 wide in a direction gives wrapped
                // distances of 0 or 1 there, so no marker comes from that direction.
                if (Vector2.Distance(vertex.position, nextPos) < 1.5f)
                {
                    continue;
                }
                Vertex nextVertex = data[nextPos.getIntX(), nextPos.getIntY()];
                // The first pass keeps links to open cells; the second keeps links where either
                // end is a block or transparent.
                if (isGenLightBorder)
                {
                    if (nextVertex is VertexBlock || nextVertex is VertexTransparent)
                    {
                        continue;
                    }
                }
                else
                {
                    if (!(vertex is VertexBlock || vertex is VertexTransparent || nextVertex is VertexBlock || nextVertex is VertexTransparent))
                    {
                        continue;
                    }
                }
                // Each kept link adds (-dy, dx) of its offset, normalised. For (0, 2) to (4, 2),
                // dx = 4 and dy = 0, giving (0, 1); at corner (0, 0) the links to (4, 0) and (0,
                // 4) add (0, 1) and (-1, 0), giving (-1, 1).
                backDirection += new Vector2((nextPos.getIntY() - vertex.position.getIntY()) * -1,
                    nextPos.getIntX() - vertex.position.getIntX()).normalized;   //计算竪直的分量
            }
            // With no kept links nothing is drawn, but the first pass still hands on to the block
            // pass.
            if (backDirection == Vector2.zero)
            {
                if (isGenLightBorder)
                {
                    showGalaxyBorder(parent, vertex, false);
                }
                return;
            }
            // Vector3.Angle gives 0 to 180; the marker is a corner when the angle mod 90 falls
            // outside 0 to 20. (0, 1) gives 90 % 90 = 0 and |0 - 10| = 10, so a straight line;
            // (-1, 1) gives 135 % 90 = 45 and |45 - 10| = 35, so a corner.
            bool angle = Mathf.Abs(Vector3.Angle(Vector2.right, backDirection) % 90 - 10) > 10;//角度范围前后10°
            if (angle)
            {
                // Turns the 0 to 180 angle from (-1, -1) into 0 to 360 using the sign of the cross
                // product; for (-1, 1) the angle is 90 and z = -2, so rot = 270.
                float rot = Vector2.Angle(new Vector2(-1, -1), backDirection);
                if (Vector3.Cross(new Vector2(-1, -1), backDirection).z < 0)
                    rot = 360 - rot;
                GameObject orgObj = isGenLightBorder ? galaxy_border_angle : galaxy_border_block_angle;
                GameObject temp = PathologicalGames.PoolManager.Pools["Cache"].Spawn(orgObj.transform
                    ).gameObject;
                temp.transform.SetParent(parent.transform);
                // Markers are scaled like the overlays, and their world rotation is set directly.
                temp.transform.localScale = Vector3.one * getItemScale();
                temp.transform.eulerAngles = new Vector3(0, 0, rot);
                // New markers follow the current preference and are recorded so the toggle and the
                // cleanup can reach them.
                temp.SetActive(showGalaxyHelpLine);
                helpLine.Add(temp);
            }
            else
            {
                // Same as the corner case but measured from left; (0, 1) gives 90 with z = -1, so
                // rot = 270.
                float rot = Vector2.Angle(Vector2.left, backDirection);
                if (Vector3.Cross(Vector2.left, backDirection).z < 0)
                    rot = 360 - rot;
                GameObject orgObj = isGenLightBorder ? galaxy_border_line : galaxy_border_block_line;
                GameObject temp = PathologicalGames.PoolManager.Pools["Cache"].Spawn(orgObj.transform
                    ).gameObject;
                temp.transform.SetParent(parent.transform);
                temp.transform.localScale = Vector3.one * getItemScale();
                temp.transform.eulerAngles = new Vector3(0, 0, rot);
                temp.SetActive(showGalaxyHelpLine);
                helpLine.Add(temp);
            }

            // After the normal pass, the block pass runs as well, whether or not the first pass
            // drew a marker.
            if (isGenLightBorder)
            {
                showGalaxyBorder(parent, vertex, false);
            }  
        }
    }
    #endregion
}
