/*
 * Loops a demo of a figure stepping between anchor points until the player dismisses this guide.
 * Start sets the figure's step length from the first two anchors, then starts the loop. Each pass
 * sends the figure from the current anchor to the next. A step that lands on index 1 or 4 is
 * extended by one more anchor and paused longer. onGotIt hides the figure, records the guide as
 * finished and closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

public class DialogGuideHole : Dialog
{
    public Transform[] anchors;
    public Man man;

    int moveIndex = 0;
    List<Vector3> pos = new List<Vector3>();

    protected override void Start()
    {
        base.Start();

        man.cellDistace = Vector3.Distance(anchors[1].position, anchors[0].position);
        StartCoroutine(move());
    }

    public void onGotIt()
    {
        man.gameObject.SetActive(false);
        PrefManager.setUserGuidHoleFinish();
        Close();
    }

    IEnumerator move()
    {
        yield return new WaitForSeconds(1);

        float time = 0.5f;

        while (true)
        {
            pos.Clear();
            pos.Add(anchors[moveIndex].position);

            moveIndex++;
            if (moveIndex >= anchors.Length)
            {
                moveIndex = 0;
            }

            pos.Add(anchors[moveIndex].position);

            // Landing on 1 or 4 skips ahead one more anchor, so with six anchors the paths are
            // 0→1→2, 2→3, 3→4→5 and 5→0; reaching 4 requires at least six anchors.
            if (moveIndex == 1)
            {
                moveIndex += 1;
                pos.Add(anchors[moveIndex].position);
            }

			if (moveIndex == 4)
			{
				moveIndex += 1;
				pos.Add(anchors[moveIndex].position);
			}

			man.move(pos, 0, false);
            // Three-point paths wait 0.8 s instead of 0.5 s.
            yield return new WaitForSeconds(time + (pos.Count == 3 ? 0.3f : 0));
        }
    }


}
