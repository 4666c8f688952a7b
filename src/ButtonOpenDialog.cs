/*
 * On click, opens the dialog of the configured type, replacing whichever dialog is currently
 * shown.
 */
using UnityEngine;

public class ButtonOpenDialog : ButtonBase
{
    public DialogType type;

    public override void OnClick()
    {
        DialogController.instance.ShowDialog(this.type, DialogShow.REPLACE_CURRENT);
    }
}
