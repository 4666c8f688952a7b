/*
 * Shows a tutorial overlay whose Animator integer "step" picks the visible stage. showGuide stores
 * the step and sets it on the Animator; finishStep sets the Animator to 0 but keeps stepIndex.
 * Taps move step 3 to step 4, and a tap on step 4 calls onGuideFinish and destroys the overlay.
 * Taps on any other step do nothing. setPosition and setScale place the guide's pieces.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class UserGuide : MonoBehaviour {
    public Canvas canvas;
    public GameObject block;
    public GameObject simulation;
    public GameObject target;
    public GameObject tips1;
    public GameObject tips2;

    private Animator anim;
    public Action onGuideFinish;

    private int stepIndex;

	// Use this for initialization
	void Awake () {
        canvas.worldCamera = Camera.main;
        anim = GetComponent<Animator>();
	}

    public void showGuide(int stepIndex) {
        this.stepIndex = stepIndex;
        anim.SetInteger("step", stepIndex);
    }

    public void finishStep() {
        // Because stepIndex is unchanged, a tap after this still acts on the last step shown.
        anim.SetInteger("step", 0);
    }

    public void onTap() {
        // Only steps 3 and 4 react to taps; lower steps must be moved on by calling showGuide.
        if (stepIndex == 3) {
            showGuide(4);
        }
        else if (stepIndex == 4) {
            if(onGuideFinish!=null)onGuideFinish();
            Destroy(gameObject);
        }
    }

    public void setPosition(Vector3 blockPos, Vector3 simulationPos, Vector3 targetPos, Vector3 tips1Pos, Vector3 tips2Pos) {
        block.transform.position = blockPos;
        simulation.transform.position = simulationPos;
        target.transform.position = targetPos;
        tips1.transform.position = tips1Pos;
        tips2.transform.position = tips2Pos;
    }

    public void setScale(Vector3 scale) {
        block.transform.localScale = scale;
        simulation.transform.localScale = scale;
        target.transform.localScale = scale;
    }
}
