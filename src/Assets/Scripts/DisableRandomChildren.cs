/*
 * Deactivates randomly chosen children, keeping only the tree or cloud density percentage active.
 */
using UnityEngine;

public class DisableRandomChildren : MonoBehaviour
{

    public bool areTrees;
    public bool areClouds;

    void Start()
    {
        int howManyChildrenToDestroy = 0;
        if (areTrees)
        {
            // With 20 children at density 75, 15 are kept and 5 disabled; clouds override trees if
            // both flags are set.
            howManyChildrenToDestroy = transform.childCount - (int)(QualitySettings.treeDensity / 100f * transform.childCount);
        }
        if (areClouds)
        {
            howManyChildrenToDestroy = transform.childCount - (int)(QualitySettings.cloudDensity / 100f * transform.childCount);
        }
        for (int i = 0; i < howManyChildrenToDestroy; i++)
        {
            int randomChildNumber = Random.Range(0, transform.childCount);
            if (transform.GetChild(randomChildNumber).gameObject.activeInHierarchy)
            {
                transform.GetChild(randomChildNumber).gameObject.SetActive(false);
            }
            else
            {
                // Picking an already disabled child retries, so exactly that many distinct
                // children are disabled.
                i--;
            }
        }
    }
}
