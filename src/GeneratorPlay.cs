/*
 * Plays the last level in the "level" text resource on two boards at once: a main grid and a
 * simulation grid. Each board has its own walker, and the simulation board also holds a target
 * and, in box mode, a box. Start parses the level and runs init, which clears old pieces and
 * starts both grid builds; pieces spawn only after both grids report back. A swipe becomes one of
 * four directions, which LevelInfo checks and turns into cell paths for the walkers to animate.
 * Hints replay a direction list one move at a time, and a batch routine screenshots every level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GeneratorPlay : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every instance; it decides how LevelInfo.fromString parses a
    /// level and whether a box is spawned.
    /// </summary>
    public static GameMode mode;
    public Grid mainGrid;
    public Grid simulationGrid;
    public Man manMainPrefab;
    public Man manSimulationPrefab;
    public Box boxPrefab;

    public GameObject targetPrefab;


    LevelInfo levelInfo;

    Man manMain;
    Man manSimulation;
    Box box;
    GameObject target;

    /// <summary>
    /// Screen position saved by onPointerDown and compared against the release point in
    /// onPointerUp.
    /// </summary>
    Vector2 downPos;
    /// <summary>
    /// While set, swipes and further hint requests are ignored; only reset and screenShot clear it.
    /// </summary>
    bool inHint;
    /// <summary>
    /// Counts completion callbacks from the two grid builds; pieces spawn when it reaches 2.
    /// </summary>
    int gridInitCount;
    /// <summary>
    /// Set at the end of realInitMan and polled by screenShot to know a level is fully built.
    /// </summary>
    bool isInitFinish;

    void Start()
    {
        setLevelValue();
        StartCoroutine(init());
    }

    /// <summary>
    /// levelInfo must already be set. Each walker's move-finish handler is unsubscribed before the
    /// walker is destroyed, and initMan is the shared completion callback for both grid coroutines.
    /// </summary>
    IEnumerator init()
    {
        if (manMain != null)
        {
            manMain.onMoveFinish -= onMainManMoveFinish;
            Destroy(manMain.gameObject);
        }
        if (manSimulation != null)
        {
            manSimulation.onMoveFinish -= onSimulationManMoveFinish;
            Destroy(manSimulation.gameObject);
        }
        if (target != null)
        {
            Destroy(target.gameObject);
        }
        if (box != null)
        {
            Destroy(box.gameObject);
        }

        // This reset is required. If a previous init left the count at 2, the next callbacks would
        // make it 3 and 4, it would never equal 2 again, and no pieces would spawn.
        gridInitCount = 0;
        StartCoroutine(mainGrid.init(levelInfo.vertexsMain, initMan));
        StartCoroutine(simulationGrid.init(levelInfo.vertexsSimulation, initMan));

        yield return 0;
    }

    void initMan()
    {
        gridInitCount++;
        if (gridInitCount == 2)
        {
            realInitMan();
        }

    }

    /// <summary>
    /// Each piece is scaled by its own grid's item scale and placed on the world position of the
    /// cell that the level data names.
    /// </summary>
    void realInitMan()
    {
        Vector3 mainScale = mainGrid.getItemScale() * Vector3.one;
        Vector3 simulationScale = simulationGrid.getItemScale() * Vector3.one;


        manMain = Instantiate(manMainPrefab);
        manMain.transform.localScale = mainScale;
        manMain.transform.position = mainGrid.getCellByPos(levelInfo.mainStart.position).transform.position;

        manSimulation = Instantiate(manSimulationPrefab);
        manSimulation.transform.localScale = simulationScale;
        manSimulation.transform.position = simulationGrid.getCellByPos(levelInfo.simulationStart.position).transform.position;

        target = Instantiate(targetPrefab);
        target.transform.localScale = simulationScale;
        target.transform.position = simulationGrid.getCellByPos(levelInfo.simulationTarget.position).transform.position;

        if (mode == GameMode.SOKOBAN)
        {
            box = Instantiate(boxPrefab);
            box.transform.localScale = simulationScale;
            // The cast relies on fromString having produced a LevelInfoBox in box mode.
            box.transform.position = simulationGrid.getCellByPos(((LevelInfoBox)levelInfo).box.position).transform.position;
        }

        manSimulation.onMoveFinish += onSimulationManMoveFinish;
        manMain.onMoveFinish += onMainManMoveFinish;

        isInitFinish = true;

        // Both walkers take their step distance from the main grid's spacing.
        float cellDistace = mainGrid.getItemDistanceInWorld();
        manMain.cellDistace = cellDistace;
        manSimulation.cellDistace = cellDistace;
    }

    public void onSimulationManMoveFinish()
    {
    }

    public void onMainManMoveFinish()
    {
    }

    public void back()
    {
        SceneManager.LoadScene("Generator");
    }

    public void onPointerDown()
    {
        downPos = Input.mousePosition;

    }

    public void onPointerUp()
    {
        // Swipes made while either walker is still animating are dropped, so moves cannot overlap.
        if (!manMain.isIdle() || !manSimulation.isIdle())
        {
            return;
        }
        Vector2 pos = Input.mousePosition;
        Vector2 direction = Vector2.zero;

        Vector2 shift = pos - downPos;
        // Releases under half a pixel from the press count as taps, not swipes.
        if(shift.magnitude < 0.5f)
        {
            return;
        }
        // The dominant axis wins. A shift of (3, -10) gives Down, and a tie such as (5, 5) falls
        // to the horizontal branch and gives Right.
        if (Mathf.Abs(shift.y) > Mathf.Abs(shift.x))
        {
            if (shift.y > 0)
            {
                direction = Vector2Extention.Up;
            }
            else
            {
                direction = Vector2Extention.Down;
            }
        }
        else
        {
            if (shift.x < 0)
            {
                direction = Vector2Extention.Left;
            }
            else
            {
                direction = Vector2Extention.Right;
            }
        }


        if (inHint)
        {
            return;
        }
        move(direction);
    }

    /// <summary>
    /// A blocked move only shakes the main walker. Otherwise LevelInfo.move hands back cell paths
    /// through two callbacks, one per board, and each path is mapped to world positions before
    /// animating.
    /// </summary>
    void move(Vector2 direction)
    {
        if (!levelInfo.canMove(direction))
        {
            manMain.shake(direction);
            return;
        }
        levelInfo.move(direction, (mainMove) =>
            {
                manMain.recordStatus();
                List<Vector3> moveList = new List<Vector3>();
                foreach (var v in mainMove)
                {
                    moveList.Add(mainGrid.getCellByPos(v).transform.position);
                }
                manMain.move(moveList, 0f, true);
            },
            (simulationMove) =>
            {
                manSimulation.recordStatus();
                if (box != null)
                {
                    box.recordStatus();
                }
                // A null simulation path leaves the simulation walker shaking in place, while the
                // main walker still moves.
                if (simulationMove == null)
                {
                    manSimulation.shake(direction);
                    return;
                }
                List<Vector3> moveList = new List<Vector3>();
                foreach (var v in simulationMove)
                {
                    moveList.Add(simulationGrid.getCellByPos(v).transform.position);
                }
                manSimulation.move(moveList, 0.1f, true);

                // The box moves only when the simulation path has exactly two entries. It goes to
                // the cell LevelInfoBox now records, with the same 0.1 delay.
                if (box != null && moveList.Count == 2)
                {
                    box.move(simulationGrid.getCellByPos(((LevelInfoBox)levelInfo).box.position).transform.position, 0.1f);
                }
            });
    }

    public void onHint()
    {
        if (inHint)
        {
            return;
        }
        inHint = true;

        // The solver is only used outside box mode.
        ISolver solver = new Solver1();
        if (mode == GameMode.SOKOBAN)
        {
            // Box mode reparses the level and snaps all pieces back to their starts without
            // animation, then replays the level's stored hintAnswer. This assumes box exists.
            setLevelValue();
            manMain.transform.position = mainGrid.getCellByPos(levelInfo.mainStart.position).transform.position;
            manSimulation.transform.position = simulationGrid.getCellByPos(levelInfo.simulationStart.position).transform.position;
            box.transform.position = simulationGrid.getCellByPos(((LevelInfoBox)levelInfo).box.position).transform.position;

            StartCoroutine(showHint(((LevelInfoBox)levelInfo).hintAnswer));
        }
        else
        {
            solver.sovle(this, levelInfo, (result) =>
                {
                    if (result == null)
                    {
                        // reset clears inHint first, so the recursive onHint passes its guard and
                        // asks the solver again.
                        reset();
                        onHint();
                    }
                    else
                    {
                        StartCoroutine(showHint(result));
                    }
                });

        }
    }


    /// <summary>
    /// Before each step it polls every 0.1 s until both walkers are idle. It then moves and pauses
    /// 0.5 s, so each step starts only after the previous one ends.
    /// </summary>
    IEnumerator showHint(List<Vector2> result)
    {
        if (result == null)
        {
            reset();
            onHint();
        }
        else
        {
            foreach (var item in result)
            {
                while (!manMain.isIdle() || !manSimulation.isIdle())
                {
                    yield return new WaitForSeconds(0.1f);
                }
                move(item);
                yield return new WaitForSeconds(0.5f);
            }
        }
    }


    public void reset()
    {
        inHint = false;
        setLevelValue();
        StartCoroutine(init());
    }

    public void stepBack()
    {
        // Null means there is nothing to undo. Otherwise index 0 is the main cell, index 1 is the
        // simulation cell and, in box-pushing mode, index 2 is the box cell; all jump without
        // animation.
        Vector2[] result = levelInfo.stepBack();
        if (result != null)
        {
            manMain.transform.position = mainGrid.getCellByPos(result[0]).transform.position;
            manSimulation.transform.position = simulationGrid.getCellByPos(result[1]).transform.position;
            if (box != null)
            {
                box.transform.position = simulationGrid.getCellByPos(result[2]).transform.position;
            }
        }
    }

    /// <summary>
    /// Only the last non-empty line is used. For example, content "A\r\n\r\nB\n" splits to ["A",
    /// "B"] and loads "B".
    /// </summary>
    void setLevelValue()
    {
        string content = Resources.Load<TextAsset>("level").text;
        string[] dataSplits = content.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);

        levelInfo = LevelInfo.fromString(dataSplits[dataSplits.Length - 1], mode);
    }

    public void screenShotAllLevels()
    {
        StartCoroutine(screenShot());
    }

    /// <summary>
    /// For each level line, numbered from 1, this rebuilds the scene and polls once a second until
    /// realInitMan has run. It then waits for the end of the frame so rendering is complete before
    /// pixels are read.
    /// </summary>
    IEnumerator screenShot()
    {
        string content = Resources.Load<TextAsset>("level").text;
        string[] dataSplits = content.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        inHint = false;
        int i = 1;
        foreach (var item in dataSplits)
        {
            isInitFinish = false;
            levelInfo = LevelInfo.fromString(item, mode);

            StartCoroutine(init());
            while (!isInitFinish)
            {
                yield return new WaitForSeconds(1);
            }
            yield return new WaitForEndOfFrame();
            CaptureScreenshot2(i);
            i++;
        }
    }

    /// <summary>
    /// Reads the lower half of the screen; on a 1080×1920 screen that is 1080×960. It saves the
    /// image as a JPG named by index under persistentDataPath, overwriting any file of the same
    /// name.
    /// </summary>
    void CaptureScreenshot2(int index)
    {
        float width = Screen.width;
        float height = Screen.height / 2;
        Rect rec = new Rect(0, 0, width, height);

        Texture2D screenShot = new Texture2D((int)rec.width, (int)rec.height, TextureFormat.RGB24, false);  // RGB24 not alpha...the key to not seeing a background
        screenShot.ReadPixels(rec, 0, 0);
        screenShot.Apply();

        var bytes = screenShot.EncodeToJPG();
        Destroy(screenShot);
        string path = Application.persistentDataPath + "/" + index + ".jpg";
        System.IO.File.WriteAllBytes(path, bytes);
    }
}
