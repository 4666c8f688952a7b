using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A thread-safe class which holds a queue with actions to execute on the next Update() method. It can be used to make calls to the main thread for
/// things such as UI Manipulation in Unity.
/// </summary>
public class UnityMainThreadDispatcher : MonoBehaviour {

    /// <summary>
    /// This queue is shared by all threads and instances, and every access locks the queue itself.
    /// </summary>
    private static readonly Queue<Action> _executionQueue = new Queue<Action>();

    private static UnityMainThreadDispatcher _instance = null;

    public static void EnqueueAction(Action action)
    {
        lock (_executionQueue) {
            _executionQueue.Enqueue(action);
        }
    }

    void Awake() {
    }

    public void Update() {
        lock(_executionQueue) {
            // The whole queue is drained in one Update while holding the lock. Other threads block
            // until it finishes. Actions enqueued by a running action on this thread re-enter the
            // lock and run in the same pass.
            while (_executionQueue.Count > 0) {
                _executionQueue.Dequeue().Invoke();
            }
        }
    }

    /// <summary>
    /// Locks the queue and adds the IEnumerator to the queue
    /// </summary>
    /// <param name="action">IEnuemrator function that will be executed from the main thread.</param>
    public void Enqueue(IEnumerator action) {
        lock (_executionQueue) {
            // The coroutine is started only when Update dequeues the wrapper, so it runs on the
            // main thread under this instance.
            _executionQueue.Enqueue (() => {
                StartCoroutine(action);
            });
        }
    }

    /// <summary>
    /// Locks the queue and adds the Action to the queue
    /// </summary>
    /// <param name="action">Function that will be executed from the main thread.</param>
    public void Enqueue(Action action)
    {
        // The action runs inside a coroutine wrapper, so it is invoked when the wrapper starts,
        // one Update after being queued.
        Enqueue(ActionWrapper(action));
    }
    IEnumerator ActionWrapper(Action a)
    {
        a();
        yield return null;
    }

	public static bool Exists() {
		return _instance != null;
	}
}
