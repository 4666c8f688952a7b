/*
 * Moves a box by a short tween after an optional delay and keeps a stack of past positions so
 * moves can be undone one at a time. recordStatus must be called before each move that stepBack
 * should reverse.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class Box : MonoBehaviour
{
    private List<Vector2> posList = new List<Vector2>();

    public void move(Vector3 path, float delay = 0) 
    {
        StartCoroutine(realMove(path, delay));
    }

    private IEnumerator realMove(Vector3 path, float delay) 
    {
        yield return new WaitForSeconds(delay);
        transform.DOMove(path, 0.1f);      
    }

    public void recordStatus() 
    {
        // Stored as Vector2, so z is dropped and comes back as 0 when restored.
        posList.Add(transform.position);
    }

    public void stepBack() 
    {
        // Throws if nothing was recorded; the restore is an instant jump, not a tween.
        Vector2 back = posList[posList.Count - 1];
        posList.RemoveAt(posList.Count - 1);
        transform.position = back;
    }
}
