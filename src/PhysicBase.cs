/*
 * Base component for a bone-driven soft shape that deforms a shared mesh. Start walks up the
 * hierarchy from the linked bone to the "core" transform and takes its parent as trBase; if no
 * "core" is found, the object destroys itself. It then registers with the PhysicWithMesh on
 * trBase's "mesh" child. It either builds a preset name or loads a binary preset from Resources.
 * Each frame, Update runs the subclass simulation, writes the listed dynamic vertices into the
 * mesh and redraws the debug line. Subclasses supply the geometry through the virtual methods and
 * read their own extra fields from br after base.Load.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class PhysicBase : MonoBehaviour 
{
	public float gravity = 0.005f;
	public string preset = string.Empty;
	public string save_tail = string.Empty;
	
	protected LineRenderer line;
	[HideInInspector]public Transform trLinkedBone;	
	[HideInInspector]public Transform trBase;
	[HideInInspector]public PhysicWithMesh physic_mesh;
	[HideInInspector]public int idxBone = -1;
	[HideInInspector]public List<DynamicVertex> listDynamicVertex = new List<DynamicVertex>();
	/// <summary>
	/// idx indexes physic_mesh.vertices. h and v are passed to GetLocalPosForVertex, and local is
	/// added to the position it returns.
	/// </summary>
	public struct DynamicVertex
	{
		public int idx;
		public float h;
		public float v;
		public Vector3 local;
	}
	
	TextAsset taLoaded;
	/// <summary>
	/// br is kept as a field so that an overriding Load can keep reading from where base.Load
	/// stopped.
	/// </summary>
	protected BinaryReader br;
	protected int version;
	bool edit_mode;
	bool load_complete;
	
	void Start()
	{
		line = GetComponent<LineRenderer>();
		if(line) 
		{
			line.SetWidth(0.003f, 0.003f);
			line.enabled = true;
		}
		
		// The linked bone is this object's grandparent, so Start assumes at least two parents.
		trLinkedBone = transform.parent.parent;
		Transform trCheckBase = trLinkedBone;
		// The loop climbs until it finds a transform named "core"; reaching the root destroys the
		// component instead.
		while(true)
		{
			if(trCheckBase == null) {
				Destroy(gameObject);
				return;
			}
			if(trCheckBase.name == "core") break;
			trCheckBase = trCheckBase.parent;
		}
		
		trBase = trCheckBase.parent;
		// This call has to come after trBase is set, because the subclass overrides measure their
		// offset from trBase.position.
		_save_recover();
		
		trCheckBase = trBase.FindChild("mesh");
		physic_mesh = trCheckBase.GetComponent<PhysicWithMesh>();
		if(physic_mesh == null) physic_mesh = trCheckBase.gameObject.AddComponent<PhysicWithMesh>();
		
		physic_mesh.Init();
		physic_mesh.listPhysics.Add(this);
		idxBone = physic_mesh.GetBoneIdx(trLinkedBone);
		if(idxBone == -1) {
			Debug.LogError("Can not found bone '" + trLinkedBone+ "'");
		}
		// With no preset, a name is built and Load is not called, so load_complete stays false.
		// For example, base "Hero_Red", save_tail "a" and object "<physic>Hair" give
		// "hero_a_hair".
		if(preset.Length == 0) 
		{
			physic_mesh.fadein = true;
			// need to make preset name
			preset = trBase.name.ToLower();
			string [] tail = { "_red", "_blue", "_green", "_white", "_black" };
			foreach(string rm in tail) {
				if(preset.Contains(rm)) {
					// The code cuts rm.Length characters from the end, wherever the colour name
					// was found.
					preset = preset.Substring(0, preset.Length-rm.Length);
					break;
				}
			}
			preset += "_" + save_tail;
			
			string phy_name = gameObject.name.ToLower();
			int find_physic = phy_name.IndexOf("<physic>");
			// "<physic>" is 8 characters, so the prefix is removed only when it starts the name.
			if(find_physic == 0) {
				phy_name = phy_name.Substring(8, phy_name.Length-8);
			}
			preset += "_" + phy_name;
		} else {
			Load();
		}
	}
	
	void Update()
	{
		if(!physic_mesh.enabled) return;
		if(!load_complete && !edit_mode) return;
		
		_update_physic();
		_update_vertex();
		_update_line();
	}
	protected virtual void _update_physic() {}
	
	protected virtual void _update_line() {}
	protected virtual void _save_recover() {}
	
	public virtual Vector3 GetLocalPos(float rateH, float rateV) { return Vector3.zero; }
	public virtual Vector3 GetLocalPosForVertex(float rateH, float rateV) { return Vector3.zero; }
	
	void _update_vertex()
	{
		// The code skips this work when both the current and the last density are zero.
		if(physic_mesh.density  == 0.0f && physic_mesh.last_density  == 0.0f) return;
		
		physic_mesh.moved = true;
		// Simulated positions are written first and then blended toward the original vertices.
		// With pm = 0.25, each vertex becomes 0.25 × simulated + 0.75 × original.
		foreach(DynamicVertex v in listDynamicVertex) {
			physic_mesh.vertices[v.idx] = GetLocalPosForVertex(v.h, v.v) + v.local;
		}
		float pm = physic_mesh.density;
		if(pm < 1.0f) {
			float pv = 1.0f - pm;
			foreach(DynamicVertex v in listDynamicVertex) {
				physic_mesh.vertices[v.idx] = physic_mesh.vertices[v.idx] * pm + physic_mesh.verticesOrigin[v.idx] * pv;
			}
		}
	}
	
	public virtual bool Load()
	{
		enabled = true;
		Debug.Log("Load Physic '" + preset + "'");
		
		// The preset name is used as a Resources path. A missing asset leaves load_complete false,
		// and Update then does nothing.
		taLoaded = Resources.Load(preset) as TextAsset;
		if(taLoaded == null) {
			Debug.Log("Can not load to physic '" + preset + "'");
			return false;
		}
		
		Stream m = new MemoryStream(taLoaded.bytes);
	
		br = new BinaryReader(m);
		
		// The layout is an int version, a float gravity and an int count. Each vertex then has an
		// int idx and five floats: h, v, x, y, z. Subclass fields follow.
		version = br.ReadInt32();
		gravity = br.ReadSingle();
		int nDyVertexNum = br.ReadInt32();
		Debug.Log("Num of Dynamic Vertex = " + nDyVertexNum);
		
		listDynamicVertex.Clear();
		// min and max are used only in the log line below.
		int min = -1;
		int max = -1;
		for(int i = 0; i < nDyVertexNum; ++ i) {
			DynamicVertex dyv = new DynamicVertex();
			dyv.idx = br.ReadInt32();
			dyv.h = br.ReadSingle();
			dyv.v = br.ReadSingle();
			dyv.local = new Vector3(br.ReadSingle(), br.ReadSingle(), br.ReadSingle());
			listDynamicVertex.Add(dyv);
			
			if(i == 0) {
				min = dyv.idx;
				max = dyv.idx;
			} else {
				if(min > dyv.idx) min = dyv.idx;
				if(max < dyv.idx) max = dyv.idx;
			}
		}
		Debug.Log("Min Max Vertex Idx = " + min + " / " + max);
		
		// Update starts simulating only once this flag is set, or when edit_mode is on.
		load_complete = true;
		return true;
	}
}
// class : PhysicBase
