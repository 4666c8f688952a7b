/// <summary>
/// On click, stores the chosen game mode in LevelManager and loads the Level scene.
/// </summary>
public class ButtonMode : ButtonBase
{

    public GameMode mode;

    public override void OnClick()
    {
        LevelManager.mode = mode;
        SceneHelper.load(SceneHelper.Scene.Level);
    }
}
