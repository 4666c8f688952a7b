/*
 * Runs an animated light effect that starts hidden with its Animator off. show places, scales and
 * rotates it about z, then turns it and its animation on; hide turns both off.
 */
using UnityEngine;

public class GalaxyLight : MonoBehaviour
{

    private Animator anim;

    void Awake()
    {
        // Requires an Animator on the same object; disabling it here keeps the animation from
        // playing until show.
        anim = GetComponent<Animator>();
        anim.enabled = false;
        gameObject.SetActive(false);
    }

    void Start()
    {

    }

    void Update()
    {

    }


    public void show(Vector3 pos, Vector3 scale, float angle)
    {
        transform.position = pos;
        transform.localScale = scale;
        transform.eulerAngles = new Vector3(0, 0, angle);
        gameObject.SetActive(true);
        anim.enabled = true;
    }

    public void hide()
    {
        anim.enabled = false;
        gameObject.SetActive(false);
    }
}
