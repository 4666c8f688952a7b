/*
 * Loops a tutorial in which a man, linked to a clone and each to a light, steps around anchor
 * points every 0.5 s. The first Got It swaps the text to a second page; the second hides all four
 * objects, marks the galaxy guide done and closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogGuideGalaxyMode : Dialog
{
    public Text title;
	public Text desc;
    public Text btnTxt;
	
	public Transform[] anchors;
	public Man man;
	public Man manClone;

	public GalaxyLight manLight;
	public GalaxyLight cloneLight;
	
	private int moveIndex;
	private List<Vector3> pos = new List<Vector3>();
    private bool first = true;

    protected override void Start()
    {
        base.Start();
        // Step length is a quarter of the first anchor gap, e.g. anchors 2 units apart give 0.5.
        man.cellDistace = Vector3.Distance(anchors[1].position, anchors[0].position)/4;
        man.cloneObj = manClone;
		man.galaxyLight = manLight;
		manClone.galaxyLight = cloneLight;
        StartCoroutine(move());
    }

	public void onGotIt(){
        if(first)
        {
            first = false;
            title.text = "AUXILIRY LINE";
            desc.text = "Double tap screen to show/hide\nthe auxilary line";
            btnTxt.text = "GOT IT";
        }
        else
        {
            man.gameObject.SetActive(false);
            manClone.gameObject.SetActive(false);
            manLight.gameObject.SetActive(false);
            cloneLight.gameObject.SetActive(false);
            PrefManager.setUserGuidFinish(GameMode.GALAXY);
            Close();
        }
	}
	
	private IEnumerator move(){
		yield return new WaitForSeconds(1);
        float time = 0.5f;
        while (true)
        {
            pos.Clear();
            pos.Add(anchors[moveIndex].position);
            moveIndex ++ ;
            // Wrapping to 0 makes the man walk from the last anchor back to the first, closing the
            // loop.
            if(moveIndex >= anchors.Length)
            {
                moveIndex = 0;
            }
            pos.Add(anchors[moveIndex].position);
            man.move(pos, 0, false);
            yield return new WaitForSeconds(time);
        }
	}
}
