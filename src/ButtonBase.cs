/*
 * Base for UI buttons: Start hooks the attached Button's click to the virtual OnClick, which
 * subclasses override.
 */
using UnityEngine;
using UnityEngine.UI;


public class ButtonBase : MonoBehaviour
{
    public virtual void Start()
    {
        Button btn = GetComponent<Button>();
        if (btn != null)
        {
            btn.onClick.AddListener(OnClick);
        }
    }

    public virtual void OnClick()
    {
        
    }
}
