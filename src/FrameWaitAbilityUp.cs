using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Combine motion of the unit growth popups (level-up, upgrade, evolution, overlimit, decompose).
/// Play registers it as Info.frmWaitAbtUp, which holds clicks back; the materials fly into the
/// target (or out of it, for decompose) until the motion time is over and the server answer has
/// set get_result or error. Then the popup's OnFinishDirecting runs.
/// </summary>
public class FrameWaitAbilityUp : Frame
{
	public enum Mode
	{
		UnitLvUp,
		UnitUpg,
		UnitEvol,
		UnitOver,
		Decompose,
	}

	private const float MOTION_TIME = 1.0f;

	[HideInInspector]
	public bool get_result = false;
	[HideInInspector]
	public bool success = false;
	[HideInInspector]
	public string error = string.Empty;
	[HideInInspector]
	public bool first_maxlv = false;
	[HideInInspector]
	public long first_maxlv_unitUID = -1;
	[HideInInspector]
	public int first_maxlv_reward_cubic = 0;

	private Mode m_eMode = Mode.UnitLvUp;
	private Transform m_trTarget;
	private Transform[] m_arMaterial = new Transform[0];
	private Vector3[] m_arStartPos = new Vector3[0];
	private bool m_bReverse = false;
	private bool m_bPlaying = false;
	private float m_fTime = 0f;

	public void SetupCombine(Mode eMode, Transform trTarget, Transform trMaterial)
	{
		Setup(eMode, trTarget, new Transform[] { trMaterial }, 1, false);
	}

	public void SetupMultiShot(Transform trTarget, Transform[] arMaterial)
	{
		Setup(Mode.UnitLvUp, trTarget, arMaterial, arMaterial.Length, false);
	}

	public void SetupReverseMultiShot(Transform trSource, Transform[] arTarget, int nCount)
	{
		Setup(Mode.Decompose, trSource, arTarget, nCount, true);
	}

	private void Setup(Mode eMode, Transform trTarget, Transform[] arMaterial, int nCount, bool bReverse)
	{
		if (m_bPlaying)
			return;

		m_eMode = eMode;
		m_trTarget = trTarget;
		m_bReverse = bReverse;

		List<Transform> listMat = new List<Transform>();
		for (int i = 0; i < nCount && i < arMaterial.Length; ++i)
		{
			if (arMaterial[i] != null)
				listMat.Add(arMaterial[i]);
		}
		m_arMaterial = listMat.ToArray();
		m_arStartPos = new Vector3[m_arMaterial.Length];
	}

	public void Play()
	{
		Play(m_eMode);
	}

	public void Play(Mode eMode)
	{
		m_eMode = eMode;
		get_result = false;
		success = false;
		error = string.Empty;
		first_maxlv = false;

		for (int i = 0; i < m_arMaterial.Length; ++i)
			m_arStartPos[i] = m_arMaterial[i].localPosition;

		m_fTime = 0f;
		m_bPlaying = true;
		Info.frmWaitAbtUp = this;
	}

	void Update()
	{
		if (!m_bPlaying)
			return;

		m_fTime += Time.deltaTime;
		float fRate = Mathf.Clamp01(m_fTime / MOTION_TIME);
		for (int i = 0; i < m_arMaterial.Length; ++i)
		{
			if (m_arMaterial[i] == null || m_trTarget == null)
				continue;

			Vector3 vTarget = m_trTarget.localPosition;
			m_arMaterial[i].localPosition = m_bReverse
				? Vector3.Lerp(vTarget, m_arStartPos[i], fRate)
				: Vector3.Lerp(m_arStartPos[i], vTarget, fRate);
		}

		if (fRate < 1f || (!get_result && string.IsNullOrEmpty(error)))
			return;

		Finish();
	}

	private void Finish()
	{
		m_bPlaying = false;
		if (!m_bReverse)
		{
			for (int i = 0; i < m_arMaterial.Length; ++i)
			{
				if (m_arMaterial[i] != null)
					m_arMaterial[i].localPosition = m_arStartPos[i];
			}
		}

		if (Info.frmWaitAbtUp == this)
			Info.frmWaitAbtUp = null;

		GUIPage page = GetComponent<GUIPage>();
		if (page != null)
		{
			// Materials the server used up leave the popup's unit list.
			foreach (UnitInvenList list in page.GetComponentsInChildren<UnitInvenList>())
				list.RefreshUnitInven();
			page.OnFinishDirecting();
		}

		if (!string.IsNullOrEmpty(error))
		{
			SceneSys.JPage.obj.MsgBoxConfirm(error);
			return;
		}

		// First max level: the box names the unit and its OK opens PopupMaxLevel with the reward.
		JClass.JUnitInfo jUnit;
		if (first_maxlv && Info.UnitGetInfo(first_maxlv_unitUID, out jUnit))
		{
			JDict.JDictUnitInfo jDict = JData.GetUnitInfo((short)jUnit.m_sUnitID);
			string[] cmds = new string[] { first_maxlv_unitUID.ToString(), first_maxlv_reward_cubic.ToString() };
			SceneSys.JPage.obj.MsgBoxConfirm(jDict != null ? jDict.m_strName : string.Empty, 0, "msgbox_first_maxlv", cmds, null);
		}
	}
}
