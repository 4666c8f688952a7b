/*
 * Level editor that lays out a main grid and a simulation grid of GenCell tiles, turns their click
 * types into a LevelInfo, solves it and saves it. Cells report type changes through onTypeChange,
 * which keeps mainHolePair and simulationHolePair in click order so that consecutive entries form
 * linked hole pairs; build, load and updateHoleColor all rely on that pairing. build checks the
 * grids and returns null on any error, and caculate and save stop when it does. load replaces both
 * grids with the last level in the level resource.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class Generator : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; GenCell.onClick reads mode through it.
    /// </summary>
    public static Generator Instance;

    public GameObject dontDestroy;
    public GridLayoutGroup mainGrid;
    public GridLayoutGroup simulationGrid;

    public GenCell cellPrefab;

    public int mainColumn;
    public int mainLine;

    public int simulationLine;
    public int simulationColumn;

    public List<Color> colors;

    public GameMode mode;

    private float itemWidth;

    private LevelInfo levelInfo;

    private List<GenCell> mainCells = new List<GenCell>();
    private List<GenCell> simulationCells = new List<GenCell>();

    /// <summary>
    /// Hole cells in the order they became holes; entries 2k and 2k+1 form pair k.
    /// </summary>
    private List<GenCell> mainHolePair = new List<GenCell>();
    private List<GenCell> simulationHolePair = new List<GenCell>();

    private float time;
    private List<Vector2> answer;
    /// <summary>
    /// Static, so it keeps its value across scene loads; only the first Generator runs
    /// RemoteConfig.init and instantiates dontDestroy.
    /// </summary>
    private static bool initedDontDestroy;

    private void Awake()
    {
        Instance = this;
        if (!initedDontDestroy)
        {
            RemoteConfig.init();
            initedDontDestroy = true;
            Instantiate(dontDestroy);
        }
    }

    private void Start()
    {
        init(mainGrid, mainColumn, mainLine);
        init(simulationGrid, simulationColumn, simulationLine);
        // levelInfo starts with empty vertex arrays sized to the grids; load, caculate and save
        // replace it.
        levelInfo = new LevelInfo();
        levelInfo.vertexsMain = new Vertex[mainLine, mainColumn];
        levelInfo.vertexsSimulation = new Vertex[simulationLine, simulationColumn];
    }

    private void Update()
    {

    }

    /// <summary>
    /// Fits square cells to the panel by the tighter side.
    /// </summary>
    private void init(GridLayoutGroup group, int column, int line)
    {
        float width = (group.gameObject.transform as RectTransform).rect.width;
        float height = (group.gameObject.transform as RectTransform).rect.height;
        // When the panel is relatively wider than the grid, rows are fixed and height sets the
        // cell size; otherwise columns are fixed and width does. For example, an 800 by 400 panel
        // with 10 columns and 4 lines gives a ratio of 2, below 2.5, so columns are fixed; with no
        // padding or spacing cells are 80 wide, which uses 320 of the 400 height.
        if (width / height > (float)column / (float)line)
        {
            group.constraint = GridLayoutGroup.Constraint.FixedRowCount;
            group.constraintCount = line;
            itemWidth = (height - group.padding.top - group.padding.bottom - (float)(group.constraintCount - 1) * group.spacing.y) / (float)line;
        }
        else
        {
            group.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            group.constraintCount = column;
            itemWidth = (width - group.padding.right - group.padding.left - (float)(group.constraintCount - 1) * group.spacing.x) / (float)column;
        }
        // itemWidth is a shared field, so each init call overwrites the value from the previous
        // grid.
        group.cellSize = new Vector2(itemWidth, itemWidth);

        // Cells are created row by row, with x as the line and y as the column, so a cell's list
        // index is x * column + y; load and build index cells and vertex ids with the same
        // formula.
        for (int x = 0; x < line; x++)
        {
            for (int y = 0; y < column; y++)
            {
                GenCell cell = Instantiate(cellPrefab);
                cell.controller = this;
                cell.pos = new Vector2(x, y);
                Vector3 pos = cell.transform.position;
                pos.z = 0;
                cell.transform.position = pos;

                // Assigning parent keeps the world transform, so local scale is reset to one; the
                // GridLayoutGroup then places and sizes the cell.
                cell.transform.parent = group.transform;
                cell.transform.localScale = Vector3.one;
                if (group == mainGrid)
                {
                    cell.type = 0;
                    mainCells.Add(cell);
                }
                else
                {
                    cell.type = 1;
                    simulationCells.Add(cell);
                }
            }
        }
    }

    public void load()
    {
        // Every line of the level resource is parsed, but only the last level is loaded, and the
        // grid sizes are taken from its vertex arrays.
        TextAsset levelsText = Resources.Load<TextAsset>("level");
        string content = levelsText.text;
        string[] arrContent = content.Split(new string[] { "\r", "\n", "\r\n" }, System.StringSplitOptions.RemoveEmptyEntries);
        List<LevelInfo> levels = new List<LevelInfo>();
        foreach (string str in arrContent)
        {
            levels.Add(LevelInfo.fromString(str, mode));
        }

        levelInfo = levels[levels.Count - 1];

        mainColumn = levelInfo.vertexsMain.GetLength(1);
        mainLine = levelInfo.vertexsMain.GetLength(0);
        simulationColumn = levelInfo.vertexsSimulation.GetLength(1);
        simulationLine = levelInfo.vertexsSimulation.GetLength(0);

        // Old cells and both hole lists are discarded before init builds grids of the new size.
        foreach (GenCell cell in mainCells)
        {
            Destroy(cell.gameObject);
        }
        mainCells.Clear();
        mainHolePair.Clear();
        foreach (GenCell cell in simulationCells)
        {
            Destroy(cell.gameObject);
        }
        simulationCells.Clear();
        simulationHolePair.Clear();

        init(mainGrid, mainColumn, mainLine);
        init(simulationGrid, simulationColumn, simulationLine);

        for (int i = 0; i < mainLine; i++)
        {
            for (int j = 0; j < mainColumn; j++)
            {
                int index = i * mainColumn + j;
                if (levelInfo.vertexsMain[i, j] is VertexBlock)
                {
                    mainCells[index].setStatus(1);
                }
                else if (levelInfo.vertexsMain[i, j] is VertexTransparent)
                {
                    mainCells[index].setStatus(6);
                }
                else if (levelInfo.vertexsMain[i, j] is VertexHole)
                {
                    mainCells[index].setStatus(2);
                    // A hole is recorded together with its target. The Contains check, which
                    // matches by position, skips the partner when the loop reaches it, so each
                    // pair is added once.
                    if (!mainHolePair.Contains(mainCells[index]))
                    {
                        mainHolePair.Add(mainCells[index]);
                        Vector2 tPos = (levelInfo.vertexsMain[i, j] as VertexHole).target.position;
                        mainHolePair.Add(mainCells[Vector2Extention.getIntX(tPos) * mainColumn + Vector2Extention.getIntY(tPos)]);
                    }
                }
            }
        }
        // The start status is applied after the loop, overriding whatever status that cell
        // received above.
        mainCells[levelInfo.mainStart.id].setStatus(3);

        for (int i = 0; i < simulationLine; i++)
        {
            for (int j = 0; j < simulationColumn; j++)
            {
                int index = i * simulationColumn + j;
                if (levelInfo.vertexsSimulation[i, j] is VertexBlock)
                {
                    simulationCells[index].setStatus(1);
                }
                else if (levelInfo.vertexsSimulation[i, j] is VertexTransparent)
                {
                    simulationCells[index].setStatus(6);
                }
                else if (levelInfo.vertexsSimulation[i, j] is VertexHole)
                {
                    simulationCells[index].setStatus(2);
                    if (!simulationHolePair.Contains(simulationCells[index]))
                    {
                        simulationHolePair.Add(simulationCells[index]);
                        Vector2 tPos = (levelInfo.vertexsSimulation[i, j] as VertexHole).target.position;
                        simulationHolePair.Add(simulationCells[Vector2Extention.getIntX(tPos) * simulationColumn + Vector2Extention.getIntY(tPos)]);
                    }
                }
            }
        }

        simulationCells[levelInfo.simulationStart.id].setStatus(3);
        simulationCells[levelInfo.simulationTarget.id].setStatus(4);
        // Only SOKOBAN levels are LevelInfoBox with a box vertex.
        if (mode == GameMode.SOKOBAN)
        {
            simulationCells[(levelInfo as LevelInfoBox).box.id].setStatus(5);
        }

        updateHoleColor();
    }

    /// <summary>
    /// Builds a level from the grids and solves it. The result is kept in answer for a later
    /// SOKOBAN save and is logged with the real time elapsed since time was set. Solver is used
    /// only for SOKOBAN levels whose simulation grid has more than five rows; Solver1 is used
    /// otherwise.
    /// </summary>
    public void caculate()
    {
        levelInfo = build();
        if (levelInfo == null)
        {
            return;
        }
        time = Time.realtimeSinceStartup;
        ISolver solver = new Solver1();
        if (mode == GameMode.SOKOBAN && levelInfo.vertexsSimulation.GetLength(0) > 5)
        {
            solver = new Solver();
        }
        solver.sovle(this, levelInfo, result =>
        {
            answer = result;
            if (result == null)
            {
                Debug.LogError("无解");
            }
            else
            {
                Debug.LogError("求解步数:" + result.Count + "  计算耗时:" + (Time.realtimeSinceStartup - time));
            }
        });
    }

    public void save()
    {
        levelInfo = build();
        if (levelInfo == null)
        {
            return;
        }
        // SOKOBAN levels store answer from the last caculate as the hint; when it is null,
        // hintAnswer is null and step is not assigned.
        if (mode == GameMode.SOKOBAN)
        {
            if (answer != null)
            {
                levelInfo.step = answer.Count;
            }
            (levelInfo as LevelInfoBox).hintAnswer = answer;
            levelInfo.save();
            Debug.LogError("保存成功");
            // Each cell's sprite is reapplied from its click count after saving.
            foreach (GenCell cell in mainCells)
            {
                cell.refresh();
            }
            foreach (GenCell cell in simulationCells)
            {
                cell.refresh();
            }
        }
        else
        {
            // Other modes are solved with Solver1 first and saved only when a solution exists.
            // levelInfo is rebuilt inside the callback from the grids as they are at that moment,
            // and step takes the solution length.
            new Solver1().sovle(this, levelInfo, result =>
            {
                if (result == null)
                {
                    Debug.LogError("无解");
                }
                else
                {
                    levelInfo = build();
                    if (levelInfo == null)
                    {
                        return;
                    }
                    levelInfo.step = result.Count;
                    levelInfo.save();
                    Debug.LogError("保存成功");
                    foreach (GenCell cell in mainCells)
                    {
                        cell.refresh();
                    }
                    foreach (GenCell cell in simulationCells)
                    {
                        cell.refresh();
                    }
                }
            });
        }
    }

    /// <summary>
    /// Converts both grids into the LevelInfo subclass that matches mode. It returns null after
    /// logging the first problem found: an odd hole count, a second start, target or box, or a
    /// missing start, target or, in SOKOBAN, box.
    /// </summary>
    private LevelInfo build()
    {
        LevelInfo li = new LevelInfo();
        if (mode == GameMode.MIRROR)
        {
            li = new LevelInfoMirror();
        }
        else if (mode == GameMode.SOKOBAN)
        {
            li = new LevelInfoBox();
        }
        else if (mode == GameMode.GALAXY)
        {
            li = new LevelInfoGalaxy();
        }
        li.vertexsMain = new Vertex[mainLine, mainColumn];
        li.vertexsSimulation = new Vertex[simulationLine, simulationColumn];

        // An odd count means a hole without a partner; this check runs before any vertex is made.
        if (mainHolePair.Count % 2 != 0)
        {
            Debug.LogError("main格子中Hole不配对!请检查!!!!!!!!!!!!!");
            return null;
        }

        if (simulationHolePair.Count % 2 != 0)
        {
            Debug.LogError("simulation格子中Hole不配对!请检查!!!!!!!!!!!!!");
            return null;
        }

        foreach (GenCell gc in mainCells)
        {
            int x = Vector2Extention.getIntX(gc.pos);
            int y = Vector2Extention.getIntY(gc.pos);
            Vertex vertex = null;
            // Click type 1 makes a block, 6 a transparent vertex, 2 a hole, and every other type a
            // plain Vertex; start, target and box cells are plain vertices that the level also
            // references.
            if (gc.getClickType() == 1)
            {
                vertex = new VertexBlock();
            }
            else if (gc.getClickType() == 6)
            {
                vertex = new VertexTransparent();
            }
            else if (gc.getClickType() == 2)
            {
                vertex = new VertexHole();
            }
            else
            {
                vertex = new Vertex();
            }
            // Ids follow the list layout, so with 5 columns the cell at (2, 3) gets id 13.
            vertex.id = x * mainColumn + y;
            vertex.position = gc.pos;

            if (gc.getClickType() == 3)
            {
                if (li.mainStart != null)
                {
                    Debug.LogError("main格子中有多个起点!请检查!!!!!!!!!!!!!");
                    return null;
                }
                li.mainStart = vertex;
            }
            li.vertexsMain[x, y] = vertex;

        }

        // Consecutive entries are linked to each other in both directions, so pairing follows the
        // order in which cells became holes.
        for (int i = 0; i < mainHolePair.Count; i += 2)
        {
            Vector2 p1 = mainHolePair[i].pos;
            Vector2 p2 = mainHolePair[i + 1].pos;
            VertexHole vh1 = li.vertexsMain[Vector2Extention.getIntX(p1), Vector2Extention.getIntY(p1)] as VertexHole;
            VertexHole vh2 = li.vertexsMain[Vector2Extention.getIntX(p2), Vector2Extention.getIntY(p2)] as VertexHole;
            vh1.target = vh2;
            vh2.target = vh1;
        }

        // The simulation grid is converted the same way and is the only grid that records a target
        // and, in SOKOBAN, a box.
        foreach (GenCell gc in simulationCells)
        {
            int x = Vector2Extention.getIntX(gc.pos);
            int y = Vector2Extention.getIntY(gc.pos);
            Vertex vertex = null;
            if (gc.getClickType() == 1)
            {
                vertex = new VertexBlock();
            }
            else if (gc.getClickType() == 6)
            {
                vertex = new VertexTransparent();
            }
            else if (gc.getClickType() == 2)
            {
                vertex = new VertexHole();
            }
            else
            {
                vertex = new Vertex();
            }
            vertex.id = x * simulationColumn + y;
            vertex.position = gc.pos;

            if (gc.getClickType() == 3)
            {
                if (li.simulationStart != null)
                {
                    Debug.LogError("simulation格子中有多个起点!请检查!!!!!!!!!!!!!");
                    return null;
                }
                li.simulationStart = vertex;
            }
            else if (gc.getClickType() == 4)
            {
                if (li.simulationTarget != null)
                {
                    Debug.LogError("simulation格子中有多个终点!请检查!!!!!!!!!!!!!");
                    return null;
                }
                li.simulationTarget = vertex;
            }
            else if (mode == GameMode.SOKOBAN && gc.getClickType() == 5)
            {
                if ((li as LevelInfoBox).box != null)
                {
                    Debug.LogError("simulation格子中有多个箱子!请检查!!!!!!!!!!!!!");
                    return null;
                }
                (li as LevelInfoBox).box = vertex;
            }
            li.vertexsSimulation[x, y] = vertex;
        }

        for (int i = 0; i < simulationHolePair.Count; i += 2)
        {
            Vector2 p1 = simulationHolePair[i].pos;
            Vector2 p2 = simulationHolePair[i + 1].pos;
            VertexHole vh1 = li.vertexsSimulation[Vector2Extention.getIntX(p1), Vector2Extention.getIntY(p1)] as VertexHole;
            VertexHole vh2 = li.vertexsSimulation[Vector2Extention.getIntX(p2), Vector2Extention.getIntY(p2)] as VertexHole;
            vh1.target = vh2;
            vh2.target = vh1;
        }

        if (li.mainStart == null)
        {
            Debug.LogError("main格子中无起点!请检查!!!!!!!!!!!!!");
            return null;
        }
        if (li.simulationStart == null)
        {
            Debug.LogError("simulation格子中无起点!请检查!!!!!!!!!!!!!");
            return null;
        }
        if (li.simulationTarget == null)
        {
            Debug.LogError("simulation格子中无终点!请检查!!!!!!!!!!!!!");
            return null;
        }
        if (mode == GameMode.SOKOBAN && (li as LevelInfoBox).box == null)
        {
            Debug.LogError("simulation格子中无箱子!请检查!!!!!!!!!!!!!");
            return null;
        }
        return li;
    }

    /// <summary>
    /// Static fields carry the mode into the GeneratorPlay scene, since this editor object is
    /// unloaded with the current scene.
    /// </summary>
    public void play()
    {
        GeneratorPlay.mode = mode;
        LevelManager.mode = mode;
        SceneManager.LoadScene("GeneratorPlay");
    }

    /// <summary>
    /// Becoming a hole (type 2) appends the cell to its grid's pair list, and any other type
    /// removes it, which does nothing if it was absent. Removal shifts later entries, so pairs
    /// re-form by position: removing the second of holes A, B, C, D pairs A with C.
    /// </summary>
    public void onTypeChange(GenCell cell, int type)
    {
        if (type == 2)
        {
            if (cell.type == 0)
            {
                mainHolePair.Add(cell);
            }
            else
            {
                simulationHolePair.Add(cell);
            }
        }
        else
        {
            if (cell.type == 0)
            {
                mainHolePair.Remove(cell);
            }
            else
            {
                simulationHolePair.Remove(cell);
            }
        }

        updateHoleColor();
    }

    //改变传送机关的颜色
    private void updateHoleColor()
    {
        // Pair k gets colors[k] and a trailing unpaired hole gets the next colour, so five entries
        // use indices 0, 0, 1, 1, 2, and colors needs at least that many entries. Cells that
        // stopped being holes are not reset here; GenCell.onClick whitens them.
        int colorIndex = 0;
        for (int i = 0; i < mainHolePair.Count; i += 2)
        {
            mainHolePair[i].setColor(colors[colorIndex]);
            if (i + 1 < mainHolePair.Count)
            {
                mainHolePair[i + 1].setColor(colors[colorIndex]);
            }
            colorIndex++;
        }

        colorIndex = 0;
        for (int i = 0; i < simulationHolePair.Count; i += 2)
        {
            simulationHolePair[i].setColor(colors[colorIndex]);
            if (i + 1 < simulationHolePair.Count)
            {
                simulationHolePair[i + 1].setColor(colors[colorIndex]);
            }
            colorIndex++;
        }
    }

}
