/*
 * Runs a callback after a delay in seconds or after a count of frames, using coroutines on the
 * given MonoBehaviour. Destroying that behaviour or deactivating its GameObject cancels pending
 * tasks.
 */
using System.Collections;
using UnityEngine;

public class TimerUtil
{
	public static void Schedule (MonoBehaviour _behaviour, float delaySecond, TimerUtil.Task task)
	{
		_behaviour.StartCoroutine (TimerUtil.DoTask (task, delaySecond));
	}

	private static IEnumerator DoTask (TimerUtil.Task task, float delay)
	{
		yield return new WaitForSeconds (delay);
		task ();
		yield break;
	}

	public static void ScheduleFrame (MonoBehaviour _behaviour, int frameCount, TimerUtil.Task task)
	{
		_behaviour.StartCoroutine (TimerUtil.DoTask (task, frameCount));
	}

	private static IEnumerator DoTask (TimerUtil.Task task, int frameCount)
	{
		int frame = 0;
		// The do-while always waits at least one frame, so a frameCount of 0 or 1 both fire on the
		// next frame.
		do {
			yield return null;
			frame++;
		} while (frame < frameCount);
		task ();
		yield break;
	}

	public delegate void Task ();
}
