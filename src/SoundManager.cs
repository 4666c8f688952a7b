using DarkTonic.MasterAudio;

/// <summary>
/// Sound effects and the background playlist, played through MasterAudio. A sound's group is
/// named after its Sound.
/// </summary>
public class SoundManager
{
    public static SoundManager Instance = new SoundManager();

    public enum Sound
    {
        button,
        move,
        finish,
        hole,
        mode_unlock,
        firework,
        diamond,
        levelpass,
        star1,
        star2,
        star3,
        gift_open,
        boxmode_unlock
    }

    private const string BG_PLAYLIST = "bg";

    private bool bgPlaying;

    public void playSound(Sound sound)
    {
        if (PrefManager.isSoundEnable())
        {
            MasterAudio.PlaySoundAndForget(sound.ToString());
        }
    }

    /// <summary>
    /// Every scene calls this on start, so music already playing goes on without a restart.
    /// </summary>
    public void playBg()
    {
        if (!bgPlaying)
        {
            bgPlaying = true;
            MasterAudio.StartPlaylist(BG_PLAYLIST);
        }
    }

    public void stopBg()
    {
        bgPlaying = false;
        MasterAudio.StopPlaylist();
    }

    public void bgPause()
    {
        if (bgPlaying)
        {
            MasterAudio.PausePlaylist();
        }
    }

    public void bgResume()
    {
        if (bgPlaying)
        {
            MasterAudio.UnpausePlaylist();
        }
    }
}
