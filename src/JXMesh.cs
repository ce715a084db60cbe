using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on a unit's "mesh" node and steps the JXBase chains registered under the unit's bones
/// while the unit's animation asks for physics (activated).
/// </summary>
public class JXMesh : MonoBehaviour
{
	public bool activated;

	List<JXBase> listBase = new List<JXBase>();

	public void Register(JXBase jxBase)
	{
		if (!listBase.Contains(jxBase))
			listBase.Add(jxBase);
	}

	void LateUpdate()
	{
		if (!activated)
			return;
		listBase.RemoveAll(b => b == null);
		foreach (JXBase b in listBase)
			b.UpdatePhysic();
	}
}

/// <summary>
/// One mass point of a JXBase chain: springs back to its rest place under its parent, falls by
/// the owner's gravity, and steps the next point of the chain (its first child with a JXPoint).
/// </summary>
public class JXPoint : MonoBehaviour
{
	public float spring = 0.3f;
	public float damping = 0.8f;

	JXBase owner;
	JXPoint next;
	Vector3 restLocal;
	Vector3 posWorld;
	Vector3 velWorld;

	public void SetOwnerChild(JXBase ownerTo, JXPoint prevTo)
	{
		owner = ownerTo;
		restLocal = transform.localPosition;
		posWorld = transform.position;
		velWorld = Vector3.zero;
		next = transform.childCount > 0 ? transform.GetChild(0).GetComponent<JXPoint>() : null;
		if (next != null)
			next.SetOwnerChild(ownerTo, this);
	}

	public void UpdatePhysic()
	{
		if (owner == null || transform.parent == null)
			return;
		Vector3 rest = transform.parent.TransformPoint(restLocal);
		if (owner.edit_mode)
		{
			posWorld = rest;
			velWorld = Vector3.zero;
		}
		else
		{
			velWorld += (rest - posWorld) * spring;
			velWorld.y -= owner.gravity;
			velWorld *= damping;
			posWorld += velWorld;
		}
		transform.position = posWorld;
		if (next != null)
			next.UpdatePhysic();
	}
}
