/*
 * Shows how many classic-mode levels are passed against the remote-config unlock target, as text
 * and a filled circle; Go publishes an event and closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogBoxUnlockDesc : Dialog
{
    public Text desc;
    public Text progress;
    public Image progressCircle;
    protected override void Start()
    {
		desc.text = "Resolve " + RemoteConfig.Instance.box_unlock_levels + " levels to unlock \nthis mode?";
        progress.text = DataManager.getPassedLevelCount(GameMode.CLASSIC) + "/" + RemoteConfig.Instance.box_unlock_levels;
        // The 1.0f makes the division float: 3 of 10 gives 0.3, not 0.
        progressCircle.fillAmount = DataManager.getPassedLevelCount(GameMode.CLASSIC) * 1.0f / RemoteConfig.Instance.box_unlock_levels;
    }

    public void onGo(){
        MessageManager.instance.Publish(MessageManager.Event.BOX_UNLOCKDESC_GO);
        Close();
    }
}
