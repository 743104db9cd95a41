// Stand-in for the game engine (UnityEngine): the transform hierarchy with real vector and quaternion maths.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Transform : Component
	{
		internal Vector3 m_localPosition = Vector3.zero;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = Vector3.one;
		Transform m_parent;
		List<Transform> m_children = new List<Transform>();

		internal Transform() { }

		/// <summary>Setting the parent keeps the world position and rotation.</summary>
		public Transform parent
		{
			get { return m_parent; }
			set
			{
				// Only the world position and rotation are restored after reparenting; Unity's
				// parent setter also changes localScale so the world scale stays the same, which
				// this stub does not.
				Vector3 pos = position;
				Quaternion rot = rotation;
				SetParentLocal(value);
				position = pos;
				rotation = rot;
			}
		}

		internal void SetParentLocal(Transform value)
		{
			if (m_parent != null) m_parent.m_children.Remove(this);
			m_parent = value;
			if (value != null) value.m_children.Add(this);
		}

		public Transform root { get { return m_parent == null ? this : m_parent.root; } }
		public int childCount { get { return m_children.Count; } }
		public int GetChildCount() { return m_children.Count; }
		public Transform GetChild(int index) { return m_children[index]; }

		/// <summary>A direct child by name.</summary>
		public Transform Find(string name)
		{
			// Only a direct child whose name matches exactly is returned here; Unity's
			// Transform.Find also accepts a slash-separated path down through descendants.
			foreach (Transform c in m_children) if (c.name == name) return c;
			return null;
		}
		public Transform FindChild(string name) { return Find(name); }

		public void DetachChildren() { foreach (Transform c in m_children.ToArray()) c.parent = null; }

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
		public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { m_localRotation = Quaternion.Euler(value); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
			return m_parent == null ? local : m_parent.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 inParent = m_parent == null ? p : m_parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(m_localRotation) * (inParent - m_localPosition);
			return new Vector3(v.x / m_localScale.x, v.y / m_localScale.y, v.z / m_localScale.z);
		}

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		/// <summary>Degrees about the object's own axes.</summary>
		public void Rotate(float x, float y, float z) { m_localRotation = m_localRotation * Quaternion.Euler(x, y, z); }

		/// <summary>Along the object's own axes.</summary>
		public void Translate(float x, float y, float z) { position = position + TransformDirection(new Vector3(x, y, z)); }

		public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up); }
	}
}
