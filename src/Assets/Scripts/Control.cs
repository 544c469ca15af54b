/*
 * Player ship controller. Each physics step it sets altitude as the distance from the planet
 * centre minus 4700, applies the planet-direction impulse when slow, and switches the thruster
 * particles and flare from EngineOn. Below maxAltitude, Movement reads the thrust key; above it,
 * the MaxAltitude coroutine takes over until the ship is back under. Rotation runs every step with
 * a rigidbody, handling turning and tilting the graphics toward the side the World surface is on.
 * Start caches each Jet01 child and its material colour in matching arrays.
 */
using UnityEngine;
using System.Collections;

public class Control : MonoBehaviour
{
    public GameObject Thruster;

    public float maxAltitude = 5000f;
    public float TurnSpeed = 50f;
    public float power = 10f;
    public float maxVelocity = 400f;
    public float gravity = 50f;

    LensFlare flare;
    bool EngineOn = true;
    GameObject graphics;
    Transform planet;
    public Transform[] graphicChilds;
    Weapon w;

    public UnityEngine.UI.Text message;
    float altitude;
    public bool maxAltitudeReached;
    /// <summary>
    /// Speed magnitude, refreshed only inside Movement, so it keeps its last value while the ship
    /// is above maxAltitude.
    /// </summary>
    public float velocity;
    public float distance;
    public Color[] oldColor;
    bool RightSide;
    public bool Dead;


    // Use this for initialization
    void Start()
    {
        planet = GameObject.Find("Planet01").transform;
        graphics = transform.Find("Graphics").gameObject;
        w = GetComponent<Weapon>();
        flare = Thruster.GetComponent<LensFlare>();
        Transform jet = graphics.transform.Find("Jet01");

        graphicChilds = new Transform[jet.childCount];
        oldColor = new Color[jet.childCount];
        for (int i = 0; i < jet.childCount; i++)
        {
            graphicChilds[i] = jet.GetChild(i);
            oldColor[i] = graphicChilds[i].GetComponent<Renderer>().material.color;
        }
    }

    void FixedUpdate()
    {
        altitude = Vector3.Distance(transform.position, planet.position) - 4700f;
        if (GetComponent<Rigidbody>() != null)
        {
            // Adds an impulse along the planet-to-ship direction, scaled by gravity and mass, only
            // while the last measured speed is below 200.
            if (velocity < 200f)
                GetComponent<Rigidbody>().AddForce((transform.position - planet.position).normalized * gravity * GetComponent<Rigidbody>().mass, ForceMode.Impulse);
        }

        if (EngineOn)
        {
            ParticleSystem ps = (ParticleSystem)Thruster.GetComponent("ParticleSystem");
            ps.enableEmission = true;
            flare.enabled = true;
        }
        else
        {
            ParticleSystem ps = (ParticleSystem)Thruster.GetComponent("ParticleSystem");
            ps.enableEmission = false;
            flare.enabled = false;
        }

        if (GetComponent<Rigidbody>())
        {
            if (altitude < maxAltitude)
            {
                Movement();
            }
            else
            {
                // The flag stops a new MaxAltitude coroutine from starting every step while one is
                // still running.
                if (!maxAltitudeReached)
                    StartCoroutine("MaxAltitude");
            }
            Rotation();
        }



    }

    void Rotation()
    {
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            TurnLeft();
        }
        if (Input.GetKey(KeyCode.RightArrow))
        {
            TurnRight();
        }

        RaycastHit hit;

        Vector3 forwardUp = transform.TransformDirection(Vector3.up);
        Vector3 forwardDown = transform.TransformDirection(Vector3.down);
        Ray rayUp = new Ray(transform.position, forwardUp);
        Ray rayDown = new Ray(transform.position, forwardDown);

        // Rays 1500 units along local up and local down find which side the World surface is on.
        // The down ray is checked second, so if both hit, RightSide ends true; if neither hits,
        // the previous value stays.
        if (Physics.Raycast(rayUp, out hit, 1500))
        {
            if (hit.collider.tag == "World")
            {
                RightSide = false;
            }
        }
        if (Physics.Raycast(rayDown, out hit, 1500))
        {
            if (hit.collider.tag == "World")
            {
                RightSide = true;
            }
        }

        Quaternion rot = Quaternion.identity;
        if (RightSide)
        {
            rot.eulerAngles = new Vector3(0, 0, 332f);
            // Lerping 10% per step rolls the graphics gradually to 332 or 40 degrees.
            graphics.transform.localRotation = Quaternion.Lerp(graphics.transform.localRotation, rot, 0.1f);
        }
        else
        {
            rot.eulerAngles = new Vector3(0, 0, 40);
            graphics.transform.localRotation = Quaternion.Lerp(graphics.transform.localRotation, rot, 0.1f);
        }
    }

    void Movement()
    {
        // Pins the ship to the z = 0 plane before reading its speed and thrusting.
        transform.position = new Vector3(transform.position.x, transform.position.y, 0);
        velocity = GetComponent<Rigidbody>().velocity.magnitude;
        if (Input.GetKey(KeyCode.UpArrow))
        {
            EngineOn = true;

            GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * power, ForceMode.Impulse);
        }
        else
        {
            EngineOn = false;
        }

        // Above maxVelocity, a reverse acceleration of size power is added each step rather than
        // clamping the speed.
        if (velocity > maxVelocity)
        {
            GetComponent<Rigidbody>().AddRelativeForce(Vector3.back * power, ForceMode.Acceleration);
        }
    }

    public void TurnRight()
    {
        float speed = TurnSpeed;
        if (w.firing)
        {
            // Turning slows while the weapon fires; for example, TurnSpeed 50 with rotationSlow 20
            // gives a torque of 30 × 1000 = 30000.
            speed -= w.rotationSlow;
        }
        GetComponent<Rigidbody>().AddRelativeTorque(Vector3.right * speed * 1000f);

    }

    public void TurnLeft()
    {
        float speed = TurnSpeed;
        if (w.firing)
        {
            speed -= w.rotationSlow;
        }

        GetComponent<Rigidbody>().AddRelativeTorque(Vector3.left * speed * 1000f);
    }

    IEnumerator MaxAltitude()
    {
        maxAltitudeReached = true;
        yield return new WaitForSeconds(1);
        // After a one-second wait, the warning shows only if the ship is still above the limit.
        if (altitude > maxAltitude)
        {
            message.GetComponent<UnityEngine.UI.Text>().enabled = true;
            message.text = "Max altitude reached";
        }
        while (altitude > maxAltitude)
        {
            if (GetComponent<Rigidbody>())
            {
                EngineOn = false;
                // Each frame above the limit, the engine is forced off and an impulse five times
                // the FixedUpdate one is applied along the planet-to-ship direction. The loop ends
                // once altitude, updated in FixedUpdate, is back under maxAltitude; then the
                // message hides and the flag clears.
                GetComponent<Rigidbody>().AddForce((transform.position - planet.position).normalized * gravity * 5f * GetComponent<Rigidbody>().mass, ForceMode.Impulse);
            }
            yield return null;
        }
        message.GetComponent<UnityEngine.UI.Text>().enabled = false;
        maxAltitudeReached = false;
        yield break;
    }
}
