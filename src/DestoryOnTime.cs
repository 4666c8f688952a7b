/*
 * Destroys its GameObject destroytime seconds after Start by scheduling the private destroy method
 * through Invoke.
 */
using System;
using UnityEngine;

public class DestoryOnTime : MonoBehaviour
{
	public float destroytime;

	private void Start ()
	{
		base.Invoke ("destroy", this.destroytime);
	}

	private void destroy ()
	{
		UnityEngine.Object.Destroy (base.gameObject);
	}
}
