/*
 * Searches for a move sequence that solves a LevelInfo board, as a coroutine on the given
 * MonoBehaviour. States are popped in the order the PriorityQueue gives. Each state is expanded in
 * four directions by cloning and moving, and invalid or already explored states are skipped. New
 * states link to their parent, and on reaching a goal the parent chain is turned into unit moves
 * for the listener. The listener receives null when the queue runs out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Solver : ISolver {

    private PriorityQueue<LevelInfo> queue;

    private List<LevelInfo> explored;

    private List<Vector2> directions = new List<Vector2>();

    public void sovle(MonoBehaviour monoBehaviour, LevelInfo board, Action<List<Vector2>> listener) {
        monoBehaviour.StartCoroutine(sovle(board, listener));        
    }

    private IEnumerator sovle(LevelInfo board, Action<List<Vector2>> listener) {
        // The first yield puts the search into a later frame, so the caller's call returns before
        // any work is done.
        yield return 0;
        this.queue = new PriorityQueue<LevelInfo>();
        this.explored = new List<LevelInfo>();
        // The start board is marked explored so a move back to it is not queued again.
        explored.Add(board);
        directions.Add(Vector2Extention.Right);        //右
        directions.Add(Vector2Extention.Left);         //左
        directions.Add(Vector2Extention.Up);         //上  
        directions.Add(Vector2Extention.Down);          //下
        queue.Push(board);

        bool success = false;
        int count = 0;
        while (!queue.Empty()) {
            count++;
            LevelInfo temp = queue.Top();
            queue.Pop();

            if (temp.isGoal()) {
                if (listener != null) {
                    onResult(temp, listener);
                }
                success = true;
                break;
            }

            possibleMoves(temp);
            // Yields one frame per 100 expanded states: 250 states gives two yields.
            if (count % 100 == 0) {
                yield return 0;
            }
        }

        // A listener is called exactly once, with null when no goal was reached; a null listener
        // only runs the search.
        if (!success && listener != null) {
            onResult(null, listener);
        }
    }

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
                // A displacement whose total length is not one means the main piece did not make a
                // single step.
                if ((Math.Abs(move.getIntX()) + Math.Abs(move.getIntY())) != 1) {
                    //可能会通过hole瞬移
                    Vertex vertex = current.getMainVertex(p1.position);
                    // When the landing vertex is a hole, the hole's target position is used
                    // instead to compute the step.
                    if (vertex is VertexHole) {
                        VertexHole hole = current.getMainVertex(p1.position) as VertexHole;
                        p1 = hole.target;
                        move = p1.position - current.parent.mainStart.position;
                    }
                    // If the step is still not one cell long, the opposite of its direction is
                    // used: a displacement of (2,0) becomes (-1,0).
                    if ((Math.Abs(move.getIntX()) + Math.Abs(move.getIntY())) != 1) {
                        //还不为1 那么就是撞墙或的
                        move = move.normalized * -1;
                    }
                }
                // Inserting at the front while walking back from the goal leaves the list in
                // start-to-goal order.
                list.Insert(0, move);
            }
            current = current.parent;
        }
        listener(list);
    }

    private void possibleMoves(LevelInfo b) {
        foreach (Vector2 item in directions) {
            if (b.canMove(item)) {
                move(b, item);
            }
        }
    }

    private void addtoQueue(LevelInfo board) {
        queue.Push(board);
    }


    private void move(LevelInfo parent, Vector2 move) {
        LevelInfo board = parent.clone();
        board.move(move, null, null);//是否是移动合法
        if (!board.isValidStatus()) {
            return;
        }
        //首先判断是否已经包含
        if (!explored.Contains(board)) {
            // Parent is set only when a state is first found, so its chain follows the first path
            // that reached it.
            board.parent = parent;
            addtoQueue(board);
            explored.Add(board);
        }
    }
}
