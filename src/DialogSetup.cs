/*
 * Adds no behavior; everything comes from the Dialog base class.
 */
using UnityEngine;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class DialogSetup : Dialog
{
}
