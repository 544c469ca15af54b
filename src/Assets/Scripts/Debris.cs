/*
 * A debris piece pulled toward the World-tagged object each physics step. After Timer seconds it
 * switches to a transparent shader, fades out, and then destroys its parent.
 */
using UnityEngine;
using System.Collections;

public class Debris : MonoBehaviour
{
    GameObject World;
    public bool decaying;


    public float Timer = 10;
    public float gravity = 2f;
    public float decaySpeed = 0.01f;

    // Use this for initialization
    void Start()
    {
        World = GameObject.FindWithTag("World");
        StartCoroutine("StartDecay");
    }

    void FixedUpdate()
    {
        if (GetComponent<Rigidbody>())
        {
            // The negated gravity reverses the world-to-debris direction, so the impulse points
            // toward the world's centre.
            GetComponent<Rigidbody>().AddForce((transform.position - World.transform.position).normalized * -gravity * GetComponent<Rigidbody>().mass, ForceMode.Impulse);
        }

        if (decaying)
        {
            Decay();
        }
    }

    IEnumerator StartDecay()
    {
        yield return new WaitForSeconds(Timer);
        decaying = true;
        GetComponent<Renderer>().material.shader = Shader.Find("Transparent/Diffuse");
    }

    void Decay()
    {
        // Alpha drops by decaySpeed per physics step; starting from 1 at 0.01, it takes about 101
        // steps to fall below 0, and only then is the parent destroyed. Without a parent, nothing
        // is removed.
        if (GetComponent<Renderer>().material.color.a >= 0)
        {
            Color col = GetComponent<Renderer>().material.color;
            col.a -= decaySpeed;
            GetComponent<Renderer>().material.color = col;
        }
        else
        {
            if (transform.parent)
            {
                Destroy(transform.parent.gameObject);
            }
        }
    }

}
