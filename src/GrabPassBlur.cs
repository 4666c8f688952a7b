/*
 * Pushes blurSize into the Image material's "_Size" property whenever the value changes, so it can
 * be adjusted at run time.
 */
using UnityEngine;
using UnityEngine.UI;

public class GrabPassBlur : MonoBehaviour
{
    public float blurSize;

    private float currentBlurSize;
    private Material material;

    void Start()
    {
        currentBlurSize = blurSize;
        // Start treats blurSize as already applied, so the material keeps its own _Size until
        // blurSize changes afterwards.
        material = GetComponent<Image>().material;
    }

    void Update()
    {
        if (currentBlurSize != blurSize)
        {
            material.SetFloat("_Size", blurSize);
            currentBlurSize = blurSize;
        }
    }
}
