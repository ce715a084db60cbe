using UnityEngine;

/// <summary>
/// Tutorial curtain: covers the screen except a hole over the button the tutorial step waits for
/// (trTarget, also Info.trCurtainObj). Clicking that button advances the step and closes the
/// curtain (UIButtonMessage); escape does nothing. The battle waits while it is up.
/// </summary>
public class PopupClickCurtain : GUIPageBattleStop
{
	[HideInInspector]
	public Transform trTarget;

	private Transform m_trHole;

	void Awake()
	{
		keyEscape = "nothing";
		m_bTutorialPopup = true;

		m_trHole = transform.FindChild("Hole");
	}

	void Update()
	{
		if (trTarget != null && m_trHole != null)
			m_trHole.position = trTarget.position;
	}
}
