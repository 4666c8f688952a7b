/*
 * Explores every reachable state before choosing a result. uncaculate is a first-in, first-out
 * worklist; each popped state is recorded in caculated and pushed onto the priority queue, and its
 * valid, unseen successors are added with parent links. After the worklist empties, the queue's
 * top state is reported as a path if it is a goal, and as null otherwise. Apart from the first
 * yield, all of this runs within one frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Solver1 : ISolver {

    private PriorityQueue<LevelInfo> queue;

    private List<LevelInfo> caculated;
    /// <summary>
    /// Holds states that are found but not yet expanded; caculated holds those already expanded.
    /// </summary>
    private List<LevelInfo> uncaculate;

    private List<Vector2> directions = new List<Vector2>();

    public void sovle(MonoBehaviour monoBehaviour, LevelInfo board, Action<List<Vector2>> listener) {
        monoBehaviour.StartCoroutine(sovle(board, listener));
    }

    private IEnumerator sovle(LevelInfo board, Action<List<Vector2>> listener) {
        yield return 0;
        this.queue = new PriorityQueue<LevelInfo>();
        this.caculated = new List<LevelInfo>();
        this.uncaculate = new List<LevelInfo>();
        uncaculate.Add(board);
        directions.Add(Vector2Extention.Right);        //右
        directions.Add(Vector2Extention.Left);         //左
        directions.Add(Vector2Extention.Up);         //上  
        directions.Add(Vector2Extention.Down);          //下

        // There is no yield inside this loop, so the size of the whole state space decides how
        // long the frame lasts.
        while (uncaculate.Count != 0) {
            LevelInfo temp = uncaculate[0];
            uncaculate.RemoveAt(0);
            possibleMoves(temp);
            
        }
        // Logs the number of states visited, which equals the number pushed onto the queue.
        Debug.LogError("求解状态数:" + queue.Count());

        // The queue is never empty here because the start board is always pushed, so the result
        // depends on which state the PriorityQueue ranks first.
        LevelInfo result = queue.Top();
        if (result.isGoal()) {
            if (listener != null) {
                onResult(result, listener);
            }
        }
        else if (listener != null) {
            onResult(null, listener);
        }
    }

    /// <summary>
    /// Rebuilds the move list from the parent chain with the same hole and bounce rules as
    /// Solver.onResult.
    /// </summary>
    private void onResult(LevelInfo result, Action<List<Vector2>> listener) {
        if (result == null) {
            listener(null);
            return;
        }
        List<Vector2> list = new List<Vector2>();
        LevelInfo current = result;
        while (current != null) {
            if (current.parent != null) {
                Vertex p1 = current.mainStart;
                Vector2 move = p1.position - current.parent.mainStart.position;
                if ((Math.Abs(move.getIntX()) + Math.Abs(move.getIntY())) != 1) {
                    //可能会通过hole瞬移
                    Vertex vertex = current.getMainVertex(p1.position);
                    if (vertex is VertexHole) {
                        VertexHole hole = current.getMainVertex(p1.position) as VertexHole;
                        p1 = hole.target;
                        move = p1.position - current.parent.mainStart.position;
                    }
                    if ((Math.Abs(move.getIntX()) + Math.Abs(move.getIntY())) != 1) {
                        //还不为1 那么就是撞墙或的
                        move = move.normalized * -1;
                    }
                }
                list.Insert(0, move);
            }
            current = current.parent;
        }
        listener(list);
    }

    private void possibleMoves(LevelInfo b) {
        // A state is recorded before its successors are made, so a move straight back to it is
        // filtered as already seen.
        caculated.Add(b);
        queue.Push(b);
        foreach (Vector2 item in directions) {
            if (b.canMove(item)) {
                move(b, item);
            }
        }
    }

    private void move(LevelInfo parent, Vector2 move) {
        LevelInfo b = parent.clone();
        b.move(move, null, null);//是否是移动合法
        if (!b.isValidStatus()) {
            return;
        }
        //首先判断是否已经包含
        if (!caculated.Contains(b) && !uncaculate.Contains(b)) {
            b.parent = parent;
            uncaculate.Add(b);
        }
    }
}
