// Stand-in for the decal system (a renderer piece): a quad mesh at a hit, and an object under the target that shows it.
using UnityEngine;

[System.Serializable]
public class DecalType
{
	public Material i_material;
}

public static class DecalCreator
{
	/// <summary>A quad half a unit wide at the point, facing against the direction, in the target's space.</summary>
	public static Mesh CreateDecalMesh(DecalType type, Vector3 point, Vector3 direction, GameObject target)
	{
		Quaternion facing = Quaternion.LookRotation(direction, Mathf.Abs(direction.normalized.y) > 0.99f ? Vector3.forward : Vector3.up);
		Vector3 right = facing * Vector3.right * 0.25f, up = facing * Vector3.up * 0.25f;
		Vector3 back = -direction.normalized;
		Mesh mesh = new Mesh();
		mesh.name = "Decal";
		mesh.vertices = new Vector3[4];
		Vector3[] corners = { -right - up, right - up, right + up, -right + up };
		for (int i = 0; i < 4; i++) mesh.vertices[i] = target.transform.InverseTransformPoint(point + corners[i] + back * 0.01f);
		return mesh;
	}

	/// <summary>A child of the target with the mesh and the material.</summary>
	public static GameObject CreateDynamicDecal(Mesh mesh, GameObject target, DecalType type, Material material)
	{
		GameObject decal = new GameObject("Decal");
		decal.transform.parent = target.transform;
		decal.transform.localPosition = Vector3.zero;
		decal.transform.localRotation = Quaternion.identity;
		decal.AddComponent<MeshFilter>().mesh = mesh;
		decal.AddComponent<MeshRenderer>().material = material;
		return decal;
	}
}
