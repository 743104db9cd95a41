/*
 * Holds a sprite's inspector settings (size, texture index, static flag, angle) on a scene object,
 * beside a Sprite reference others can set. Start caches the transform and copies the static flag;
 * isStatic reports the serialized flag, not that copy.
 */
using UnityEngine;

public class SpriteOwner : MonoBehaviour
{
    #region Members

    [SerializeField]
    bool m_static;

    [SerializeField]
    float m_angle;

    [SerializeField]
    bool m_randomAngle = true;

    [SerializeField]
    Vector2 m_size = new Vector2(10, 10);

    [SerializeField]
    int m_textureIndex;

    public Sprite m_sprite;

    Transform m_transform;

    bool m_internalStatic;

    #endregion

    #region Properties

    public bool isStatic
    {
        get { return m_static; }
    }

    public Sprite sprite
    {
        get { return m_sprite; }
        set { m_sprite = value; }
    }

    public Vector3 position
    {
        // Reads the transform cached in Start, so this property needs Start to have run first.
        get { return m_transform.position; }
        set { m_transform.position = value; }
    }

    public float rotation
    {
        get { return m_angle; }
        set { m_angle = value; }
    }

    public Vector2 size
    {
        get { return m_size; }
        set { m_size = value; }
    }

    public int textureIndex
    {
        get { return m_textureIndex; }
        set { m_textureIndex = value; }
    }

    #endregion

    #region Methods

    void Start()
    {
        m_internalStatic = m_static;

        m_transform = transform;

        if (m_randomAngle)
        {
            // Random.value is in 0 to 1, so the angle lands in 0 to 360 degrees and replaces the
            // inspector value.
            m_angle = Random.value * 360.0f;
        }
    }

    void Update()
    {

    }

    public void MakeDynamic()
    {
        if (m_internalStatic)
        {

        }
    }

    public void MakeStatic()
    {
        if (!m_internalStatic)
        {

        }
    }

    #endregion
}
