/*
 * Dialog shown when the box mode unlocks: it plays a sound on show, and it can send the player
 * home or be put off until later.
 */
using UnityEngine;

public class DialogBoxUnlocked : Dialog
{
    public void onGo(){
        SceneHelper.load(SceneHelper.Scene.Home);
        Close();
    }

    public void onLater(){
        // Only Later records the shown flag; Go leaves it unset.
        PrefManager.setBoxUnlockShowed();
        Close();
    }

    public void shake(){
        anim.SetTrigger("shake");
    }

    public override void Show()
    {
        base.Show();
        SoundManager.Instance.playSound(SoundManager.Sound.boxmode_unlock);
    }

    public override void Close(){
        if(anim != null && hidingAnimation != null){
            anim.SetTrigger("hide");
            // Destruction waits for the hide clip's length, but onDialogClosed below still fires
            // at once, before onDialogCompleteClosed.
            TimerUtil.Schedule(this, hidingAnimation.length, DoClose);
        }else{
            DoClose();
        }
        if(onDialogClosed != null){
            onDialogClosed(this);
        }
    }

    private void DoClose(){
        Destroy(this.gameObject);
        if(onDialogCompleteClosed != null){
            onDialogCompleteClosed();
        }
    }
}
