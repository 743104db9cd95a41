/*
 * Holds one sprite's placement and look: position, size, facing normal, rotation angle, texture
 * index and a static flag, all set by the constructor and each exposed through a plain get/set
 * property with no checks.
 */
using UnityEngine;

/// <summary>
/// Sprite class declaration.
/// </summary>
[System.Serializable]
public class Sprite
{
    Vector3 m_position;
    Vector2 m_size;
    float m_angle;
    int m_textureIndex;
    bool m_isStatic;
    Vector3 m_normal;

    /// <summary>
    /// The normal comes third, before the angle, in a different order from the fields; every
    /// argument is stored unchanged.
    /// </summary>
    public Sprite(Vector3 _position, Vector2 _size, Vector3 _normal, float _angle, int _texIndex, bool _isStatic)
    {
        m_position = _position;
        m_size = _size;
        m_angle = _angle;
        m_textureIndex = _texIndex;
        m_isStatic = _isStatic;
        m_normal = _normal;
    }

    public Vector3 position
    {
        get { return m_position; }
        set { m_position = value; }
    }

    public Vector2 size
    {
        get { return m_size; }
        set { m_size = value; }
    }

    public float angle
    {
        get { return m_angle; }
        set { m_angle = value; }
    }

    public int textureIndex
    {
        get { return m_textureIndex; }
        set { m_textureIndex = value; }
    }

    public bool isStatic
    {
        get { return m_isStatic; }
        set { m_isStatic = value; }
    }

    public Vector3 normal
    {
        get { return m_normal; }
        set { m_normal = value; }
    }
}
