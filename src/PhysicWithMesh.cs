using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared by the PhysicBase parts of one skinned mesh: holds the mesh's original and simulated
/// vertices, fades the simulation in (density 0 to 1 over a second) and writes the vertices back
/// when a part moved them.
/// </summary>
public class PhysicWithMesh : MonoBehaviour
{
	public float density;
	public float last_density;
	public bool fadein;
	public bool moved;
	public List<PhysicBase> listPhysics = new List<PhysicBase>();
	public Vector3[] vertices = new Vector3[0];
	public Vector3[] verticesOrigin = new Vector3[0];
	public Quaternion qWorld2Local = Quaternion.identity;

	SkinnedMeshRenderer smr;
	Mesh mesh;
	bool inited;

	public void Init()
	{
		if (inited)
			return;
		inited = true;
		smr = GetComponent<SkinnedMeshRenderer>();
		if (smr == null || smr.sharedMesh == null)
			return;
		mesh = smr.sharedMesh;
		verticesOrigin = mesh.vertices;
		vertices = (Vector3[])verticesOrigin.Clone();
	}

	public int GetBoneIdx(Transform bone)
	{
		if (smr == null || smr.bones == null)
			return -1;
		return System.Array.IndexOf(smr.bones, bone);
	}

	void LateUpdate()
	{
		last_density = density;
		density = Mathf.MoveTowards(density, fadein ? 1f : 0f, Time.deltaTime);
		qWorld2Local = Quaternion.Inverse(transform.rotation);
		if (moved && mesh != null)
		{
			mesh.vertices = vertices;
			moved = false;
		}
	}
}
