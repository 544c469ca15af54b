/*
 * A floating label that shows text in color and always faces the main camera. After timer seconds
 * it blinks for 1.5 s and then destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TextAfterDeath : MonoBehaviour
{
    public string text = "Sample Text";
    public Color color = Color.red;
    public float timer = 3;
    public int size = 15;
    Text textComponent;
    bool blink;
    bool on;

    void Start()
    {
        // Expects a child named Canvas that holds a child named Text.
        textComponent = transform.Find("Canvas").Find("Text").GetComponent<Text>();
        textComponent.text = text;
        textComponent.color = color;
        StartCoroutine("DestroyNum");
    }

    IEnumerator DestroyNum()
    {
        yield return new WaitForSeconds(timer);

        blink = true;
        StartCoroutine("Blink");
        Destroy(gameObject, 1.5f);
    }

    void Update()
    {
        transform.rotation = Camera.main.transform.rotation;
        // Blink flips on every 0.25 s. While on is set, alpha is set to 1, otherwise to -1, so the
        // label flashes about three times before the 1.5 s destroy.
        if (blink)
        {
            if (on)
            {
                Color c = textComponent.color;
                if (c.a < 255)
                {
                    c.a = 1;
                }
                textComponent.color = c;
            }
            else
            {
                Color c = textComponent.color;
                if (c.a > 0)
                {
                    c.a = -1;
                }
                textComponent.color = c;
            }
        }
    }

    IEnumerator Blink()
    {
        on = true;
        yield return new WaitForSeconds(0.25f);
        on = false;
        yield return new WaitForSeconds(0.25f);
        StartCoroutine("Blink");
    }
}
