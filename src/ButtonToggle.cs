/*
 * Two-state button that swaps the Image's override sprite between on and off. A click flips the
 * state and calls the virtual onToggle hook, which subclasses use to act on the new state.
 */
using UnityEngine;
using UnityEngine.UI;


public class ButtonToggle : ButtonBase
{
    public Sprite on;
    public Sprite off;

    private bool isOn;
    private Image img;
    
    public override void Start()
    {
        base.Start();
        img = GetComponent<Image>();
    }

    /// <summary>
    /// Setting IsOn only refreshes the sprite and does not call onToggle; subclasses set it in
    /// Start to show the saved state. It needs img, which is assigned in Start.
    /// </summary>
    public bool IsOn
    {
        get { return isOn; }
        set
        {
            isOn = value;
            UpdateButtons();
        }
    }

    public override void OnClick()
    {
        Toggle();
    }

    public void Toggle()
    {
        isOn = !isOn;
        UpdateButtons();
        onToggle();
    }

    public virtual void onToggle()
    {
    }

    public void UpdateButtons()
    {
        img.overrideSprite = isOn ? on : off;
    }
}
