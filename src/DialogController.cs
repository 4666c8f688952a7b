using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Opens the dialogs as children of this object and keeps the open ones in order, the top one
/// last. The back key goes to the top one. A scene load removes the open ones.
/// </summary>
public class DialogController : MonoBehaviour
{
    public static DialogController instance;

    private List<Dialog> dialogs = new List<Dialog>();

    void Awake()
    {
        instance = this;
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            foreach (Dialog dialog in dialogs)
            {
                Destroy(dialog.gameObject);
            }
            dialogs.Clear();
        };
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && dialogs.Count > 0)
        {
            dialogs[dialogs.Count - 1].OnBackPressed();
        }
    }

    /// <summary>
    /// Creates the dialog from the prefab at Resources "dialogs/" plus the type's name, so that
    /// the caller can set it up before ShowDialog.
    /// </summary>
    public Dialog GetDialog(DialogType type, string param = "")
    {
        GameObject prefab = Resources.Load<GameObject>("dialogs/" + type);
        return Instantiate(prefab, transform).GetComponent<Dialog>();
    }

    public void ShowDialog(DialogType type, DialogShow show = DialogShow.REPLACE_CURRENT, string param = "")
    {
        ShowDialog(GetDialog(type, param), show);
    }

    /// <summary>
    /// REPLACE_CURRENT closes the dialog on top first; OVER_CURRENT keeps it below the new one.
    /// </summary>
    public void ShowDialog(Dialog dialog, DialogShow show)
    {
        if (show == DialogShow.REPLACE_CURRENT && dialogs.Count > 0)
        {
            dialogs[dialogs.Count - 1].Close();
        }
        dialogs.Add(dialog);
        dialog.onDialogClosed += closed => dialogs.Remove(closed);
        dialog.Show();
    }
}
