/*
 * Holds every UI texture under a lowercased name in one dictionary, and swaps shaders according to
 * an option flag. The first instance to wake builds the dictionary from its texture arrays and
 * stays loaded across scenes; later copies destroy themselves. Other screens reach it through the
 * lazy static `single`, then call `isExist` or `GetTex` with any casing of a name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ContainerSys
{
	public class UITexContainer : MonoBehaviour
	{
		/// <summary>
		/// Finds the instance by scene search on first use and caches it; if none exists it logs an
		/// error and returns null, so callers chaining `.GetTex` would throw.
		/// </summary>
		public static UITexContainer single
		{
			get
			{
				if (UITexContainer._instance == null)
				{
					UITexContainer._instance = (UnityEngine.Object.FindObjectOfType(typeof(UITexContainer)) as UITexContainer);
					if (UITexContainer._instance == null)
					{
						Debug.LogError("Can not found object 'UITexContainer'");
						return null;
					}
				}
				return UITexContainer._instance;
			}
		}

		private void Awake()
		{
			// The static flag outlives scene loads, so only the first instance ever registers
			// textures; any duplicate is destroyed before touching the dictionary.
			if (UITexContainer.created)
			{
				UnityEngine.Object.Destroy(base.gameObject);
				return;
			}
			UITexContainer.created = true;
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
			// Keys are lowercased names, and `Add` throws on a repeat, so two textures in any of
			// these arrays whose names differ only by case would stop registration at that point.
			for (int i = 0; i < this.texPortrait.Length; i++)
			{
				this.dicTex.Add(this.texPortrait[i].name.ToLower(), this.texPortrait[i]);
			}
			for (int i = 0; i < this.texSkillIcon.Length; i++)
			{
				this.dicTex.Add(this.texSkillIcon[i].name.ToLower(), this.texSkillIcon[i]);
			}
			for (int i = 0; i < this.texItemIcon.Length; i++)
			{
				this.dicTex.Add(this.texItemIcon[i].name.ToLower(), this.texItemIcon[i]);
			}
			for (int i = 0; i < this.texAchieveIcon.Length; i++)
			{
				this.dicTex.Add(this.texAchieveIcon[i].name.ToLower(), this.texAchieveIcon[i]);
			}
			for (int i = 0; i < this.texEmotion.Length; i++)
			{
				this.dicTex.Add(this.texEmotion[i].name.ToLower(), this.texEmotion[i]);
			}
			for (int i = 0; i < this.texBackground.Length; i++)
			{
				this.dicTex.Add(this.texBackground[i].name.ToLower(), this.texBackground[i]);
			}
			for (int i = 0; i < this.texStart.Length; i++)
			{
				this.dicTex.Add(this.texStart[i].name.ToLower(), this.texStart[i]);
			}
			for (int i = 0; i < this.texMonster.Length; i++)
			{
				this.dicTex.Add(this.texMonster[i].name.ToLower(), this.texMonster[i]);
			}
			for (int i = 0; i < this.texGUITalk.Length; i++)
			{
				this.dicTex.Add(this.texGUITalk[i].name.ToLower(), this.texGUITalk[i]);
			}
			for (int i = 0; i < this.texPVP.Length; i++)
			{
				this.dicTex.Add(this.texPVP[i].name.ToLower(), this.texPVP[i]);
			}
			for (int i = 0; i < this.texGuild.Length; i++)
			{
				this.dicTex.Add(this.texGuild[i].name.ToLower(), this.texGuild[i]);
			}
			for (int i = 0; i < this.texEnergy.Length; i++)
			{
				this.dicTex.Add(this.texEnergy[i].name.ToLower(), this.texEnergy[i]);
			}
			for (int i = 0; i < this.texEtc.Length; i++)
			{
				this.dicTex.Add(this.texEtc[i].name.ToLower(), this.texEtc[i]);
			}
		}

		public bool isExist(string str)
		{
			// Lowercasing here matches the key form used in Awake, e.g. "IconA" finds "icona"; a
			// null argument throws.
			return this.dicTex.ContainsKey(str.ToLower());
		}

		public Texture GetTex(string str)
		{
			Texture result;
			if (this.dicTex.TryGetValue(str.ToLower(), out result))
			{
				return result;
			}
			// Misses are logged and return null rather than throwing, so callers receive a null
			// texture.
			Debug.LogError("can not found tex '" + str.ToLower() + "'");
			return null;
		}

		public Shader ShaderReplace(Shader shader)
		{
			// Only when option 6 is off are shaders swapped; the two arrays are parallel, so
			// `shaderHigh[i]` maps to `shaderLow[i]` and any shader not listed is returned
			// unchanged.
			if (!Any.options[6].on)
			{
				for (int i = 0; i < this.shaderHigh.Length; i++)
				{
					if (this.shaderHigh[i] == shader)
					{
						return this.shaderLow[i];
					}
				}
			}
			return shader;
		}

		private static bool created;

		private static UITexContainer _instance = null;

		private Dictionary<string, Texture> dicTex = new Dictionary<string, Texture>();

		public Texture[] texPortrait;

		public Texture[] texSkillIcon;

		public Texture[] texItemIcon;

		public Texture[] texAchieveIcon;

		public Texture[] texEmotion;

		public Texture[] texBackground;

		public Texture[] texStart;

		public Texture[] texMonster;

		public Texture[] texGUITalk;

		public Texture[] texPVP;

		public Texture[] texGuild;

		public Texture[] texEnergy;

		public Texture[] texEtc;

		public Shader shaderGrey;

		public Shader[] shaderHigh;

		public Shader[] shaderLow;
	}
}
