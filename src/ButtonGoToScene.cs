/*
 * Loads the configured scene on click, and also when Escape is pressed if acceptKeyBack is set,
 * checking the key every frame.
 */
using UnityEngine;


public class ButtonGoToScene : ButtonBase
{
    public SceneHelper.Scene scene;

    public bool acceptKeyBack;

    private void Update()
    {
        if (acceptKeyBack && Input.GetKeyDown(KeyCode.Escape))
        {
            OnClick();
        }
    }

    public override void OnClick()
    {
        SceneHelper.load(scene);
    }
}
