using UnityEngine;

namespace EffectSys
{
	/// <summary>
	/// Plays the effect eff_name on a GUI object while enabled; switching it off and on plays it
	/// again (with a new name if eff_name was changed).
	/// </summary>
	public class EffGUICreator : MonoBehaviour
	{
		public string eff_name = string.Empty;

		private Effect m_effect = null;

		void OnEnable()
		{
			if (string.IsNullOrEmpty(eff_name) || !EffManager.exist)
				return;

			m_effect = EffManager.single.Create(eff_name, transform, null);
		}

		void OnDisable()
		{
			if (m_effect != null)
				Destroy(m_effect.gameObject);

			m_effect = null;
		}
	}
}
