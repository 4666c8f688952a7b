using UnityEngine;
using DG.Tweening;

/// <summary>
/// Loops two cubes forever between their start and two units left and up, once with the shortcut
/// method and once with the generic tween.
/// </summary>
public class Basics : MonoBehaviour
{
    public Transform cubeA;
    public Transform cubeB;


    void Start()
    {
        // Call this only once at startup, usually in a Awake or Start method
        // (no recycling, safe mode on, only errors are logged)
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

        // Simple tween
        cubeA.DOMove(new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);

        // Alternative syntax
        DOTween.To(()=> cubeB.position, x=> cubeB.position = x, new Vector3(-2, 2, 0), 1)
            .SetRelative().SetLoops(-1, LoopType.Yoyo);
    }
}
