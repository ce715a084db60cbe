using System;
using System.Collections.Generic;
using UnityEngine;

namespace ContainerSys
{
	/// <summary>
	/// Scene-wide texture lookup keyed by the lowercased asset name.
	/// </summary>
	public class UITexContainer : MonoBehaviour
	{
		public static UITexContainer single
		{
			get
			{
				if (UITexContainer._instance == null)
				{
					// Found lazily; returns null and logs an error when no instance is in the
					// scene.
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
			// Only the first instance survives scene loads; any later copy is destroyed before it
			// registers anything.
			if (UITexContainer.created)
			{
				UnityEngine.Object.Destroy(base.gameObject);
				return;
			}
			UITexContainer.created = true;
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
			// All arrays share one dictionary, so two textures with the same lowercased name, even
			// across arrays, make Add throw and stop the rest of the registration.
			for (int i = 0; i < this.texPortrait.Length; i++)
			{
				this.dicTex.Add(this.texPortrait[i].name.ToLower(), this.texPortrait[i]);
			}
			for (int j = 0; j < this.texSkillIcon.Length; j++)
			{
				this.dicTex.Add(this.texSkillIcon[j].name.ToLower(), this.texSkillIcon[j]);
			}
			for (int k = 0; k < this.texItemIcon.Length; k++)
			{
				this.dicTex.Add(this.texItemIcon[k].name.ToLower(), this.texItemIcon[k]);
			}
			for (int l = 0; l < this.texAchieveIcon.Length; l++)
			{
				this.dicTex.Add(this.texAchieveIcon[l].name.ToLower(), this.texAchieveIcon[l]);
			}
			for (int m = 0; m < this.texEmotion.Length; m++)
			{
				this.dicTex.Add(this.texEmotion[m].name.ToLower(), this.texEmotion[m]);
			}
			for (int n = 0; n < this.texBackground.Length; n++)
			{
				this.dicTex.Add(this.texBackground[n].name.ToLower(), this.texBackground[n]);
			}
			for (int num = 0; num < this.texStart.Length; num++)
			{
				this.dicTex.Add(this.texStart[num].name.ToLower(), this.texStart[num]);
			}
			for (int num2 = 0; num2 < this.texMonster.Length; num2++)
			{
				this.dicTex.Add(this.texMonster[num2].name.ToLower(), this.texMonster[num2]);
			}
			for (int num3 = 0; num3 < this.texGUITalk.Length; num3++)
			{
				this.dicTex.Add(this.texGUITalk[num3].name.ToLower(), this.texGUITalk[num3]);
			}
			for (int num4 = 0; num4 < this.texPVP.Length; num4++)
			{
				this.dicTex.Add(this.texPVP[num4].name.ToLower(), this.texPVP[num4]);
			}
			for (int num5 = 0; num5 < this.texGuild.Length; num5++)
			{
				this.dicTex.Add(this.texGuild[num5].name.ToLower(), this.texGuild[num5]);
			}
			for (int num6 = 0; num6 < this.texEnergy.Length; num6++)
			{
				this.dicTex.Add(this.texEnergy[num6].name.ToLower(), this.texEnergy[num6]);
			}
			for (int num7 = 0; num7 < this.texEtc.Length; num7++)
			{
				this.dicTex.Add(this.texEtc[num7].name.ToLower(), this.texEtc[num7]);
			}
		}

		public bool isExist(string str)
		{
			// Lookups are case-insensitive because keys are stored lowercased.
			return this.dicTex.ContainsKey(str.ToLower());
		}

		public Texture GetTex(string str)
		{
			Texture result;
			if (this.dicTex.TryGetValue(str.ToLower(), out result))
			{
				return result;
			}
			// A missing name logs an error and returns null; use isExist to check without logging.
			Debug.LogError("can not found tex '" + str.ToLower() + "'");
			return null;
		}

		public Shader ShaderReplace(Shader shader)
		{
			// With option 6 off, each high shader maps to the low shader at the same index, so the
			// two arrays must line up.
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
