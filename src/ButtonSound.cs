/*
 * Plays the shared button sound when the button is pressed.
 */
using UnityEngine;

public class ButtonSound : ButtonBase
{
    public override void OnClick()
    {
        SoundManager.Instance.playSound(SoundManager.Sound.button);
    }
}
