/*
 * Moves the object onto the surface of the World-tagged object, then builds a random-height stack
 * of child blocks there. The bottom block is a random foundation, and the blocks above are copies
 * of one randomly chosen part, each linked to the next through DebrisParent.
 */
using UnityEngine;

public class Building : MonoBehaviour
{
    public int maxHeight = 6;
    public Transform world;
    public GameObject[] foundations;
    public GameObject[] buildingParts;
    int height;
    GameObject buildingPart;
    GameObject foundation;
    Transform oldPart;

    // Use this for initialization
    void Start()
    {
        Reposition();
        // The int upper bound is exclusive, so with maxHeight 6 there are 3 to 5 blocks, the
        // foundation included.
        height = Random.Range(3, maxHeight);
        buildingPart = buildingParts[Random.Range(0, buildingParts.Length)];
        foundation = foundations[Random.Range(0, foundations.Length)];
        SpawnBlock(0, foundation);
        for (int i = 1; i < height; i++)
        {
            SpawnBlock(i, buildingPart);
        }
    }
    void Reposition()
    {
        world = GameObject.FindGameObjectWithTag("World").transform;
        RaycastHit hit;
        // The object moves only when the line hits a World-tagged collider; otherwise it stays
        // where it was placed.
        if (Physics.Linecast(transform.position, world.position, out hit))
        {
            if (hit.collider.tag == "World")
            {
                transform.position = hit.point;
            }
        }
    }
    void SpawnBlock(int i, GameObject part)
    {
        // Blocks sit 60 local units apart, so block 2 starts at y 120.
        Vector3 position = new Vector3(0, i * 60, 0);
        Quaternion rotation = Quaternion.identity;
        rotation.eulerAngles = new Vector3(transform.rotation.x + 90, transform.rotation.y, transform.rotation.z);

        GameObject block = Instantiate(part, Vector3.zero, Quaternion.identity) as GameObject;
        block.transform.parent = transform;
        block.transform.localPosition = position;
        block.transform.localRotation = rotation;

        // The previous block's DebrisParent child points to this block, which chains the blocks
        // from bottom to top.
        if (oldPart != null)
        {
            oldPart.GetComponent<DebrisParent>().child = block.transform;
        }
        oldPart = block.transform;
    }
}
