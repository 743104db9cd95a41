using UnityEngine;

/// <summary>
/// Packs m_subTextures into one atlas at Start and assigns it to the MeshRenderers of direct
/// children.
/// </summary>
public class TexAtlasMaker : MonoBehaviour
{
    /// <summary>
    /// padding for the sprite atlases.
    /// </summary>
    public int m_padding = 2;

    /// <summary>
    /// The highest possible maximum size that the program will allow
    /// on creating sprite atlas. Hardware limitations (mobile, 1024x1024) Set, size of atlas will be
    /// smaller on this hardware
    /// </summary>
    public int m_maximumAtlasSize = 2048;

    /// <summary>
    /// Sprite atlas
    /// </summary>
    public Texture2D m_atlas;

    /// <summary>
    /// Rectangles for all of the texture in the atlas.
    /// </summary>
    public Rect[] m_rects;

    /// <summary>
    /// textures being boxed into sprite atlas.
    /// </summary>
    public Texture2D[] m_subTextures;

    // initialize
    void Start()
    {
        // create new sprite atlas
        m_atlas = new Texture2D(m_maximumAtlasSize, m_maximumAtlasSize);
        m_atlas.name = "atlasTex";

        // create array of rectangles based on texture atlas.
        m_rects = m_atlas.PackTextures(m_subTextures, m_padding, m_maximumAtlasSize, true);

        // See if ya child has a mesh renderer component...Set atalas as the texture of their
        // renderer
        for (int i = 0; i < gameObject.transform.GetChildCount(); i++)
        {
            // Only direct children are visited, not deeper descendants.
            Transform child = gameObject.transform.GetChild(i);
            MeshRenderer renderer = child.gameObject.GetComponent<MeshRenderer>();
            if (renderer != null)
            {
                // Reading renderer.material gives each child its own material instance, all
                // pointing at the shared atlas.
                renderer.material.mainTexture = m_atlas;
            }
        }
    }

    /// <summary>
    /// Get subrectangle from the boxed atlas.
    /// </summary>
    public Rect this[int index]
    {
        // Valid only after Start. Rects are in UV space (0 to 1), in the same order as
        // m_subTextures.
        get { return m_rects[index]; }
    }
}
