/*
 * Vector3.Lerp clamps t to 1, so with speed 100 the camera lands on the target every frame.
 */
using UnityEngine;

public class cameraFollow : MonoBehaviour
{

    public Transform target;
    public float speed = 100;

    void LateUpdate()
    {
        transform.position = Vector3.Lerp(transform.position, target.position, speed);
    }
}
