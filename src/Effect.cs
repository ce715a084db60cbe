using UnityEngine;
using UnitSys;

/// <summary>
/// One playing effect made by EffectSys.EffManager from a template: it owns the EffChild objects,
/// hangs each under the node its template names, and can hold them back for a delay.
/// </summary>
public class Effect : MonoBehaviour
{
	public EffectSys.EffTemplate template;
	public Transform transUnit;
	public AniCat aniCreated = AniCat.None;

	float timeToShow = -1f;

	/// <summary>
	/// parent: empty for this effect's own object, "Target_&lt;n&gt;" for the n-th target position of
	/// the skill that made the effect, otherwise the name of a node (bone) under the unit.
	/// </summary>
	public void LinkChild(string parent, Transform child)
	{
		// An effect made by a unit belongs to the attack the unit is playing.
		if (aniCreated == AniCat.None && transUnit != null)
		{
			UnitBuilder ub = transUnit.GetComponent<UnitBuilder>();
			if (ub != null)
				aniCreated = ub.catAni;
		}
		Transform trTo = transform;
		if (!string.IsNullOrEmpty(parent))
		{
			if (parent.StartsWith("Target_"))
			{
				int idxTar;
				if (!int.TryParse(parent.Substring(7), out idxTar))
					idxTar = -1;
				EffectSys.EffChild cmp = child.GetComponent<EffectSys.EffChild>();
				child.parent = transUnit != null ? transUnit.parent : transform;
				if (cmp != null)
					child.localPosition = cmp.GetTargetPos(idxTar);
				return;
			}
			Transform bone = transUnit != null ? _find(transUnit, parent) : null;
			if (bone != null)
				trTo = bone;
		}
		child.parent = trTo;
	}

	static Transform _find(Transform tr, string name)
	{
		if (tr.name == name)
			return tr;
		for (int i = 0; i < tr.childCount; i++)
		{
			Transform found = _find(tr.GetChild(i), name);
			if (found != null)
				return found;
		}
		return null;
	}

	/// <summary>
	/// Hides the effect's children until delay seconds have passed.
	/// </summary>
	public void SetDelay(float delay)
	{
		if (delay <= 0f)
			return;
		timeToShow = Time.timeSinceLevelLoad + delay;
		for (int i = 0; i < transform.childCount; i++)
			transform.GetChild(i).gameObject.SetActive(false);
	}

	void Update()
	{
		if (timeToShow < 0f || Time.timeSinceLevelLoad < timeToShow)
			return;
		timeToShow = -1f;
		for (int i = 0; i < transform.childCount; i++)
			transform.GetChild(i).gameObject.SetActive(true);
	}
}
