/*
 * Places a floating number label over a target and sets its text and colour gradient. Awake caches
 * the child label through GetLabel. Refresh places the label on screen. Each Play overload sets
 * the text, and Destroy removes the whole object.
 */
using UnityEngine;

public class FrameDmgLabel : Frame
{
	private Transform trChild;

	private UILabel uiLabelText;

	public bool useBasicColor;

	private void Awake()
	{
		uiLabelText = GetLabel().GetComponent<UILabel>();
	}

	private Transform GetLabel()
	{
		if (trChild == null)
			trChild = transform.FindChild("txDamageLabel");

		return trChild;
	}

	public override void Refresh(GameObject obj)
	{
		Vector3 vTargetPos = obj.transform.localPosition;

		// The label lands at a random point within radius 0.4 of a spot 0.7 above the target. For
		// example, r 0.4 and d 0 gives x + 0.4 and y + 0.7.
		float r = Random.Range(0f, 0.4f);
		float d = Random.Range(0f, Mathf.PI * 2f);
		vTargetPos.x += Mathf.Cos(d) * r;
		vTargetPos.y += 0.7f + Mathf.Sin(d) * r;

		// The point is projected through the world camera and then back through the GUI camera
		// with z 0, so the label sits on the UI plane over the target.
		vTargetPos = WorldSys.World.single.cam.WorldToScreenPoint(vTargetPos);
		
		transform.position = GUIMgr.single.cam.ScreenToWorldPoint(new Vector3(vTargetPos.x, vTargetPos.y, 0));
	}

	public void Play(string text)
	{
		uiLabelText.text = text;
		uiLabelText.gradientTop = new Color(0.58f, 0.78f, 1.0f);
		uiLabelText.gradientBottom = new Color(0f, 0.19f, 0.41f);
	}

	public void Play(int hpChange)
	{
		// For example, 5 gives "+5", -12 gives "12" and 0 gives "Miss".
		uiLabelText.text = (hpChange > 0 ? "+" : string.Empty) + (hpChange == 0 ? "Miss" : Mathf.Abs((int)hpChange).ToString());
		
		// With useBasicColor set, whatever gradient the label already has is kept.
		if (useBasicColor)
			return;

		if (hpChange > 0)
		{
			uiLabelText.gradientTop = new Color(0.5f, 1.0f, 0.5f);
			uiLabelText.gradientBottom = new Color(0f, 0.375f, 0f);
		}
		else
		{
			uiLabelText.gradientTop = new Color(1.0f, 1.0f, 0.25f);
			uiLabelText.gradientBottom = new Color(0.375f, 0f, 0f);
		}
	}

	public void Destroy()
	{
		Destroy(gameObject);
	}
}
