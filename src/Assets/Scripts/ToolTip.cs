using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Show waits 40 frames, then keeps the tooltip active until Hide sets the flag. If Hide runs
/// during that delay, the tooltip never appears and the flag is reset.
/// </summary>
public class ToolTip : MonoBehaviour
{
    public GameObject toolTip;
    private bool hide;

    IEnumerator Show()
    {
        for (int i = 0; i < 40; i++)
        {
            yield return null;
        }
        while (!hide)
        {
            toolTip.SetActive(true);
            yield return null;
        }
        toolTip.SetActive(false);
        hide = false;
    }

    IEnumerator Hide()
    {
        hide = true;
        for (int i = 0; i < 20; i++)
        {
            yield return null;
        }
    }
}
