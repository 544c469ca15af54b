/*
 * Scrolls the main texture of every listed material by speed each frame along x, y or both. The
 * rate therefore depends on frame rate: at 0.01 and 60 frames per second the offset moves 0.6 per
 * second.
 */
using UnityEngine;

public class TextureOffset : MonoBehaviour
{
    public Material[] materials;
    public bool horizontal = true;
    public bool vertical;
    public float speed = 0.01f;
	
	void Update ()
    {
        for (int i = 0; i < materials.Length; i++)
        {
            if (horizontal)
            {
                Vector2 TextureOffset = materials[i].mainTextureOffset;
                TextureOffset.x += speed;
                materials[i].mainTextureOffset = TextureOffset;
            }
            if (vertical)
            {
                Vector2 TextureOffset = materials[i].mainTextureOffset;
                TextureOffset.y += speed;
                materials[i].mainTextureOffset = TextureOffset;
            }
        }
    }
}
