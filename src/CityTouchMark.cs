/*
 * Spins its object about the Z axis at 50 degrees per second.
 */
using UnityEngine;

public class CityTouchMark : MonoBehaviour
{
    private const float speed = 50f;

    private Transform tr;

    void Start ()
    {
        tr = transform;
    }
	
	void Update ()
    {
        tr.Rotate(0, 0, Time.deltaTime * speed);
    }
}
