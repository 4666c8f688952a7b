/*
 * Loops a tutorial in which a man walks between anchor points and pushes a box along its own
 * anchors; Got It hides both, marks the Sokoban guide done and closes. The coroutine takes one
 * step every 0.5 s and resets both to their start after the man's last anchor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DialogGuideBoxMode : Dialog
{
    public Transform[] anchorsMan;
    public Man man;
    public Transform[] anchorsBox;
    public Box box;

    private int moveIndexMan;
    private int moveIndexBox;

    private Vector3 boxInitPos;

    List<Vector3> posMan = new List<Vector3>();

    protected override void Start()
    {
        base.Start();
        man.cellDistace = Vector3.Distance(anchorsMan[1].position, anchorsMan[0].position);
        boxInitPos = box.transform.position;
        StartCoroutine(move());
    }

    public void onGotIt(){
        man.gameObject.SetActive(false);
        box.gameObject.SetActive(false);
        PrefManager.setUserGuidFinish(GameMode.SOKOBAN);
        Close();
    }

    private IEnumerator move()
    {
        yield return new WaitForSeconds(1);
        float time = 0.5f;
        while (true)
        {
            posMan.Clear();
            posMan.Add(anchorsMan[moveIndexMan].position);
            moveIndexMan++;
            posMan.Add(anchorsMan[moveIndexMan].position);
            man.move(posMan, 0, false);
            // The box does not move on the steps to man anchors 2 and 3, so afterwards its index
            // trails the man's by two.
            if (moveIndexMan != 2 && moveIndexMan != 3)
            {
                box.move(anchorsBox[moveIndexBox].position, 0);
            
            	moveIndexBox++;	
            }
            
            yield return new WaitForSeconds(time);
            // Checked after the wait, so the final step finishes before both snap back.
            if (moveIndexMan == anchorsMan.Length - 1)
            {
                moveIndexMan = 0;
                moveIndexBox = 0;
                box.transform.position = boxInitPos;
                man.transform.position = anchorsMan[moveIndexMan].position;
                yield return new WaitForSeconds(0.2f);
            }
        }
    }
}
