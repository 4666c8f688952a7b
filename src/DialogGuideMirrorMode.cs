/*
 * Runs two figures in lockstep over two parallel anchor sets, a main board and its mirrored
 * simulation, to demonstrate mirror mode. Start gives each figure a step length from its own first
 * two anchors, then starts a single loop. That loop advances one shared moveIndex and sends both
 * figures one anchor forward every 0.5 s. onGotIt hides both figures, marks the mirror guide
 * finished and closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

public class DialogGuideMirrorMode : Dialog
{
    public Transform[] anchorsMain;
    public Man manMain;
    public Transform[] anchorsSimulation;
    public Man manSimulation;

    /// <summary>
    /// Shared index into both anchor arrays, so anchorsSimulation must have at least as many
    /// entries as anchorsMain.
    /// </summary>
    int moveIndex = 0;
    List<Vector3> posMain = new List<Vector3>();
    List<Vector3> posSimulation = new List<Vector3>();

    protected override void Start()
    {
        base.Start();

        manMain.cellDistace = Vector3.Distance(anchorsMain[1].position, anchorsMain[0].position);
        manSimulation.cellDistace = Vector3.Distance(anchorsSimulation[1].position, anchorsSimulation[0].position);
        StartCoroutine(move());
    }

    public void onGotIt()
    {
        manMain.gameObject.SetActive(false);
        manSimulation.gameObject.SetActive(false);
        PrefManager.setUserGuidFinish(GameMode.MIRROR);
        Close();
    }

    IEnumerator move()
    {
        yield return new WaitForSeconds(1);

        float time = 0.5f;

        while (true)
        {
            posMain.Clear();
            posMain.Add(anchorsMain[moveIndex].position);

            posSimulation.Clear();
            posSimulation.Add(anchorsSimulation[moveIndex].position);

            moveIndex++;
            // The wrap uses anchorsMain.Length only, so both arrays return to index 0 together.
            if (moveIndex >= anchorsMain.Length)
            {
                moveIndex = 0;
            }

            posMain.Add(anchorsMain[moveIndex].position);
            posSimulation.Add(anchorsSimulation[moveIndex].position);

            manMain.move(posMain, 0, false);
            manSimulation.move(posSimulation, 0, false);

            yield return new WaitForSeconds(time);
        }
    }

}
