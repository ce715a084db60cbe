/*
 * Keeps one persistent registry of UI and tip prefabs, keyed by lower-cased object name so that
 * lookups ignore case. Awake fills both maps once, the static accessor finds the live instance,
 * and GetGUI or GetTip return the matching prefab or log an error and return null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ContainerSys
{
	public class GUIContainer : MonoBehaviour
	{
		/// <summary>
		/// The first instance to wake sets this flag, and any later copy destroys itself, so only
		/// the first one's prefab lists are ever registered.
		/// </summary>
		private static bool created = false;
		public GameObject[] prefabGUI;
		public GameObject[] prefabTips;
		private Dictionary<string, GameObject> dicGUI = new Dictionary<string, GameObject>();
		private Dictionary<string, GameObject> dicTips = new Dictionary<string, GameObject>();

		// Instance Object
		private static GUIContainer _instance = null;

		private void Awake()
		{
			if (created)
			{
				Destroy(this.gameObject);
				return;
			}

			created = true;

			DontDestroyOnLoad(this.gameObject);

			int nGuiCount = prefabGUI.Length;

			for (int i = 0; i < nGuiCount; i++)
			{
				// Dictionary.Add throws on a repeated key, so two prefabs whose names differ only
				// in case stop the fill.
				dicGUI.Add(prefabGUI[i].name.ToLower(), prefabGUI[i]);
			}


			int nTipsCount = prefabTips.Length;

			for (int i = 0; i < nTipsCount; i++)
			{
				dicTips.Add(prefabTips[i].name.ToLower(), prefabTips[i]);
			}
		}

		public GameObject GetGUI(string str)
		{
			GameObject obj;

			if (dicGUI.TryGetValue(str.ToLower(), out obj) != false)
			{
				return obj;
			}
			Debug.LogError("can not found ui '" + str.ToLower() + "'");
			return null;
		}

		public GameObject GetTip(string str)
		{
			GameObject obj;

			if (dicTips.TryGetValue(str.ToLower(), out obj) != false)
			{
				return obj;
			}
			Debug.LogError("can not found Tips '" + str.ToLower() + "'");
			return null;
		}

		public static GUIContainer single
		{
			get
			{
				if (_instance == null)
				{
					// Awake does not set this field, so the first access searches the scene.
					_instance = FindObjectOfType(typeof (GUIContainer)) as GUIContainer;

					if (_instance == null)
					{
						Debug.LogError("Can not found object 'GUIContainer'");
						return null;
					}
				}

				return _instance;
			}
		}
	}
}
