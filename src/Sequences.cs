/*
 * Plays a two-second sequence on target: a rise joined with a rotation, then a Y squash, while a
 * relative X move spans the whole time; it yoyos for four loops.
 */
using UnityEngine;
using DG.Tweening;

public class Sequences : MonoBehaviour
{
    public Transform target;


    void Start()
    {
        Sequence sequence = DOTween.Sequence();
        sequence.Append(target.DOMoveY(2, 1));
        sequence.Join(target.DORotate(new Vector3(0, 135, 0), 1));
        sequence.Append(target.DOScaleY(0.2f, 1));
        sequence.Insert(0, target.DOMoveX(4, sequence.Duration()).SetRelative()); // Uses Insert instead of Append since it's relative to [0,2]

        sequence.SetLoops(4, LoopType.Yoyo);
    }
}
