/*
 * Sets the alpha of every listed Image by copying its color, changing only alpha, and assigning
 * the color back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AlphaTree : MonoBehaviour {
    public List<Image> images; 
    private Color temp;

    public void setAlpha(float alpha) {
        foreach (Image image in images) {
            temp = image.color;
            temp.a = alpha;
            image.color = temp;
        }
    }
}
