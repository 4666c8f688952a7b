/*
 * Spins the object around its z axis at speed degrees per second, independent of frame rate.
 */
using UnityEngine;

public class CRotate : MonoBehaviour
{
    public float speed;

    void Update()
    {
        transform.Rotate(Vector3.forward * Time.deltaTime * speed);
    }
}
