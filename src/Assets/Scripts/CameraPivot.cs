/*
 * Each late update turns the pivot about z so its local up points away from the planet; a planet
 * straight below gives an angle of 0.
 */
using UnityEngine;

public class CameraPivot : MonoBehaviour
{
    public Transform planet;

    public float speed;

    void LateUpdate()
    {
        if (planet)
        {
            Vector3 direction = planet.position - transform.position;
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            angle = angle + 90;
            transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward * speed);
        }
    }
}
