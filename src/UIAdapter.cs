/*
 * On a screen of exactly 1125 by 2436, Awake insets the attached RectTransform by 75 units at the
 * top and 70 at the bottom. At any other resolution the layout is left unchanged.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class UIAdapter : MonoBehaviour
{
    private void Awake()
    {
        if (isIphoneX())
        {
            RectTransform trans = GetComponent<RectTransform>();
            // offsetMax.y is negated so the top edge moves down, and a positive offsetMin.y raises
            // the bottom edge. Only y changes; the horizontal offsets are kept.
            trans.offsetMax = new Vector2(trans.offsetMax.x, getTopCut() * -1);
            trans.offsetMin = new Vector2(trans.offsetMin.x, getBottomCut());
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    private bool isIphoneX()
    {
        // Width and height must match exactly, so e.g. a 2436 by 1125 landscape screen does not
        // match.
        return Screen.width == 1125 && Screen.height == 2436;
    }
    
    private float getTopCut()
    {
        return 75;
    }

    private float getBottomCut()
    {
        return 70;
    }

}
