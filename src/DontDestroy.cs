/*
 * Keeps its GameObject alive across scene loads, marked as soon as Awake runs.
 */
using System;
using UnityEngine;

public class DontDestroy : MonoBehaviour
{
	private void Awake ()
	{
		UnityEngine.Object.DontDestroyOnLoad (base.gameObject);
	}
}
