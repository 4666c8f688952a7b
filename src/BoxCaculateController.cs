/*
 * Batch-solves every level listed in data.txt in the working directory and appends one result line
 * per level to data_result.txt beside it. onCaculate parses the file into LevelInfoBox entries,
 * then caculate solves them one at a time. Each level is started from inside the previous solver's
 * callback, so caculateIndex and levels are shared across those calls. onStop sets stop, which
 * ends the ticker coroutine and keeps a pending callback from starting another level.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class BoxCaculateController : MonoBehaviour
{
    public Text message;
    public Text action;

    private bool stop;
    private int caculateIndex;
    private int actionIndex = 1;
    private List<LevelInfoBox> levels = new List<LevelInfoBox>();

    private void Start()
    {
        StartCoroutine(actionShow());
    }

    public void onCaculate()
    {
        stop = false;
        caculateIndex = 0;

        string curDir = Directory.GetCurrentDirectory();
        string path = curDir + "/data.txt";
        Debug.LogError(path);
        if (!File.Exists(path))
        {
            message.text = "data.txt文件不存在，请检查";
            return;
        }

        string content = FileHelper.readAllText(path);
        if (content == null || content == string.Empty)
        {
            message.text = "data.txt文件内容为空,请检查";
            return;
        }

        // Splitting on every line-break form with RemoveEmptyEntries drops blank lines, so each
        // remaining line becomes one level.
        string[] arr = content.Split(new string[] { "\r", "\n", "\r\n" }, System.StringSplitOptions.RemoveEmptyEntries);
        levels.Clear();
        foreach (string str in arr)
        {
            levels.Add(LevelInfo.fromString(str, GameMode.SOKOBAN) as LevelInfoBox);
        }

        caculate();
    }

    private void caculate()
    {
        message.text = "正在求解关卡 " + (caculateIndex + 1) + ":" + "\n";
        LevelInfoBox level = levels[caculateIndex];
        ISolver solver = new Solver1();
        // Simulation grids with more than five rows use Solver; smaller ones use Solver1.
        if (level.vertexsSimulation.GetLength(0) > 5)
        {
            solver = new Solver();
        }
        solver.sovle(this, levels[caculateIndex], result =>
        {
            string txt = string.Empty;
            if (result == null)
            {
                txt = "关卡 " + (caculateIndex + 1) + " 无解";
            }
            else
            {
                level.hintAnswer = result;
                level.step = result.Count;

                txt = level.toSaveStr();
                Debug.LogError(txt);
            }
            // The file is opened in append mode for every level, so earlier runs stay in it and
            // each level adds one line: either its saved string or a no-solution notice.
            TextWriter tw;
            tw = new StreamWriter(Directory.GetCurrentDirectory() + "/data_result.txt", true, Encoding.UTF8);
            tw.Write(txt + "\n");
            tw.Flush();
            tw.Close();

            // The current level's result is still written before stop is honoured.
            if (stop)
            {
                return;
            }
            caculateIndex++;
            if (caculateIndex == levels.Count)
            {
                message.text = "求解完成！";
            }
            else
            {
                caculate();
            }
        });
    }

    public void onStop()
    {
        stop = true;
        StopAllCoroutines();
    }

    private IEnumerator actionShow()
    {
        while (!stop)
        {
            // The index is shown after incrementing and reset only once it reaches 4, so starting
            // from 1 the text cycles 2, 3, 4, 2, and so on.
            actionIndex++;
            action.text = actionIndex + string.Empty;
            yield return new WaitForSeconds(1);
            if (actionIndex >= 4)
            {
                actionIndex = 1;
            }
        }
    }
}
