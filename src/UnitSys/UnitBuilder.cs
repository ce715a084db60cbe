/*
 * Builds and drives a character model from dictionary data. Awake disables physics components and
 * hides the mesh. Start collects per-material shader state and end bones, resolves clip names,
 * plays the initial clip, attaches effects, shows the mesh and prepares facial emotion. Update
 * then advances winks and pain faces, keeps the shadow under the core and feeds elapsed time to
 * the current animation event. Every shader helper loops over listSavedShader, so those helpers
 * have no effect until Start has filled it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using ContainerSys;
using Core;
using Event;
using Resource;

using static Stat;

using UObject = UnityEngine.Object;

namespace UnitSys
{
	public class UnitBuilder : MonoBehaviour
	{
		// ========================================================================== //

		public struct SavedShader
		{
			public Material material;

			public bool outlined;
			public Shader saved;
			public Color emission;
			public Color outline;

			/// <summary>
			/// Swaps the shader through UITexContainer, then stores that shader and the _Emission
			/// colour so later helpers can restore or scale them. The outline colour is emission
			/// times 0.75 with alpha forced to 1, so (0.8, 0.4, 0.2, 0.5) gives (0.6, 0.3, 0.15,
			/// 1).
			/// </summary>
			public SavedShader(Material mat, float widthOutline)
			{
				material = mat; 
				material.shader = UITexContainer.single.ShaderReplace (material.shader);

				saved		= material.shader;
				emission	= material.GetColor("_Emission");
				outline		= emission * 0.75f;
				outline.a	= 1f;

				outlined	= (material.shader.name == "JCR/Toony" || material.shader.name == "JCR/Toony_AllSide");
				if (outlined)
				{
					material.SetColor("_OutlineColor", outline);
					material.SetFloat("_Outline", widthOutline);
				}
			}
		}

		// ========================================================================== //
		// Public Variables

		public JClass.JUnitInfo infoUnit;
        public JDict.JDictUnitInfo infoDicUnit;
        public JDict.JDictMonsterInfo infoDicMonster;

        public string custom_nor_ani = string.Empty;
        public AniCat catAni;
        public AniCat catAniInit;
        public AniEvent nowEvent;

        public bool useStandMotion;

        public float height;

        public JXMesh physic;

        // ========================================================================== //
        // Protected Variables

		protected const string bipDelim = "_";

        /// <summary>
        /// One event set per AniCat slot, filled by AddAniClip and ReloadEvent; a null slot means
        /// Update skips event processing.
        /// </summary>
        protected AniEvent[] aniEvent = new AniEvent[(int)AniCat.Max];
        /// <summary>
        /// Cursor into the current event's keys, passed by ref to AniEvent.Update. PlayAnimation
        /// resets it to -1 together with timeStartEvent, so each play starts its keys from the
        /// beginning.
        /// </summary>
        protected int idxEventKey = -1;
        protected float timeStartEvent;
        protected bool inBattle;

        protected int renderQueue = 2000;

        protected System.Collections.Generic.List<Transform>
            listEndBone = new System.Collections.Generic.List<Transform>();
        protected System.Collections.Generic.List<SavedShader>
            listSavedShader = new System.Collections.Generic.List<SavedShader>();

        public static float outline_width_home = 0.003f;
		public static float outline_width = 0.0006f;

		public string			bone_type	= string.Empty;		// In lower
        public UnitAttr attr = UnitAttr.None;
		public int				horizon		= 1;
		public int				vertical	= 1;

		protected Transform		transCore;
		protected Transform		transMesh;
		protected Transform		transShadow;

        /// <summary>
        /// Clip and event names indexed by AniCat. An empty clip name marks a category as absent
        /// for PlayAnimation, ExistAnimation and GetAniLength.
        /// </summary>
        public string[] ani_names = new string[(int)AniCat.Max];
		public string[] evt_names = new string[(int)AniCat.Max];

		// Groggy
		protected bool groggy;

		// Emotion
		private bool enableEmotion;
		private Emotion emotion;

		/// <summary>
		/// Indices into texEyeWink, stepped one entry per 0.02 seconds by _update_emotion, running
		/// up to 2 and back to 0.
		/// </summary>
		private static int[]		stepWinkTex
			= new int[] {0, 1, 2, 2, 1, 0};
		private int					stepWink;
		private float				timeToEmotion;
		private float				timeToWink;

		// Face or Eyes
		private Material	matEye;
		private Material	matFace;
		private Texture		texEyeOrigin;
		private Texture		texFaceOrigin;

		private Texture		texEyePain;
		private Texture[]	texEyeWink;

		private Texture		texFacePain;

		// ========================================================================== //
		// functions

		protected void Awake()
        {
	        // transMesh must exist: _active_render dereferences it here and again at the end of
	        // Start, and the mesh stays hidden until then.
	        transCore = transform.FindChild("core");
	        transMesh = transform.FindChild("mesh");

        	inBattle = (Application.loadedLevelName == "Battle");
            
            _build_physic(transCore, false);
            _active_render (false);
        }

        protected virtual void Start()
        {
	        _combine_mesh ();
			_collect_shader();
			_collect_bone();
			// With no unit data, no monster data and no custom clip, Start stops before
			// _active_render(true), so the mesh stays hidden and no clips or emotion are set up.
			if(infoDicUnit == null && infoDicMonster == null && custom_nor_ani.Length == 0) return;

			// A custom clip name overrides both data sources and skips Victory and Idle, so only
			// the Nor slot gets a clip.
			if(custom_nor_ani.Length > 0)
			{
				ani_names[(int)AniCat.Nor] = custom_nor_ani;
			}
			else if (infoDicUnit != null)
			{
                bone_type = infoDicUnit.m_strBoneType.ToLower();
                attr = (UnitAttr)infoDicUnit.m_eAttribute;
				height = infoDicUnit.m_fHeight;
				horizon = infoDicUnit.fillWidth;
				vertical = infoDicUnit.fillVertical;

				string raceInitial = infoDicUnit.m_strResInitial;
				// For example, an initial of "abc_" gives "abc_stand" or "abc_normal", plus
				// "abc_victory" and "abc_idle". A stand clip missing from the container falls back
				// to the normal clip.
				ani_names[(int)AniCat.Nor]	= raceInitial + (useStandMotion ? "stand" : "normal");
                if (useStandMotion && AniContainer.single.GetAnimation(ani_names[(int)AniCat.Nor]) == null)
                    ani_names[(int)AniCat.Nor] = raceInitial + "normal";
				ani_names[(int)AniCat.Victory]	= raceInitial + "victory";
				ani_names[(int)AniCat.Idle]		= raceInitial + "idle";

				AddAniClip (AniCat.Victory);
				AddAniClip (AniCat.Idle);
			}
			else
			{
				bone_type = infoDicMonster.m_strBoneType.ToLower();
                attr = (UnitAttr)infoDicMonster.m_eMonAttribute;
				horizon = infoDicMonster.fillWidth;
				vertical = infoDicMonster.fillVertical;
				height = infoDicMonster.m_fHeight;

				ani_names[(int)AniCat.Nor] = infoDicMonster.m_strResInitial + "_normal";
			}

            AddAniClip (AniCat.Nor);

            // If the slot for catAniInit is empty, PlayAnimation returns without playing anything.
            PlayAnimation (catAniInit);

			if(infoDicUnit != null)
			{
				if(!string.IsNullOrEmpty(infoDicUnit.m_strEffect))
				{
					EffectSys.EffManager.single.AddUnitEff(infoDicUnit.m_strEffect, this.transform);
				}
			}
			else if(infoDicMonster != null && !string.IsNullOrEmpty(infoDicMonster.m_strEffect))
			{
				EffectSys.EffManager.single.AddUnitEff(infoDicMonster.m_strEffect, this.transform);
			}
            
            _active_render (true);
            _build_emotion ();
            
			// Set Shadow Scale to the size of Unit
			if (!Any.IsHighShadow())
			{
				// The shadow is scaled to the unit's footprint: horizon 1 and vertical 2 give
				// (1.4, 1, 2.8).
				transShadow = transform.FindChild("LinkShadow");
				if(transShadow)
				{
					transShadow.localPosition = new Vector3(0,0.002f,0);
					transShadow.localRotation = Quaternion.identity;
					transShadow.localScale 
						= new Vector3(horizon + 0.4f, 1, vertical * 1.2f + 0.4f);
				}
			}
        }

		private void _active_render(bool active)
		{
            transMesh.gameObject.SetActive (active);
		}

		private void _build_emotion()
		{
			// Facial emotion applies only to these four bone types. For any other type,
			// enableEmotion stays false and Update never touches the eye or face materials.
			if (bone_type != "boy" && bone_type != "girl" && bone_type != "pig" && bone_type != "cat")
				return;
			
			string faceName = (bone_type == "cat") ? "head" : "face";
			
			foreach (SavedShader sp in listSavedShader)
			{
				string sh = sp.material.name.ToLower();
				
				// The first collected material whose lowercased name contains "eye" becomes the
				// eye material. The first containing "face", or "head" for cats, becomes the face
				// material.
				if (matEye == null && sh.Contains("eye"))
					matEye = sp.material;
				if (matFace == null && sh.Contains(faceName))
					matFace = sp.material;
			}
			
			if (matEye == null || matFace == null)
			{
				Debug.LogError("Can not found eye or face material");

				if (infoDicUnit != null)
					Debug.LogError(infoDicUnit.m_strRes);
				else
					Debug.LogError(infoDicMonster.m_strResource);
				return;
			}
			
			texEyeOrigin = matEye.mainTexture;
			texFaceOrigin = matFace.mainTexture;
			
			string strEye = bone_type;
			string strEyePain = bone_type;
			string strFacePain = bone_type;
				
			// Boys of class eGN or eFT, and monsters whose initial contains "gn_" or "ft_", use
			// the "strong" eye set. A custom clip name skips this check.
			if (bone_type == "boy")
			{
				if (custom_nor_ani.Length == 0)
				{
					if(infoDicUnit != null)
					{
						if (infoDicUnit.m_eClass == JDict.EUnitClass.eGN ||
						    infoDicUnit.m_eClass == JDict.EUnitClass.eFT)
							strEye += "strong";	
					}
					else
					{
					   if(infoDicMonster.m_strResInitial.Contains("gn_") ||
						  infoDicMonster.m_strResInitial.Contains("ft_"))
							strEye += "strong";	
					}
				}
			}
			
			// For a boy of class eGN, the keys become "boystrong_eye0" to "boystrong_eye2",
			// "boy_eyepain" and "boy_facepain".
			strEye += "_eye";
			strEyePain += "_eyepain";
			strFacePain += "_facepain";

			string strColor = string.Empty;

			// Cats append "_" plus the colour initial for their attribute to every key, so attr
			// must be a valid index into Stat.colInitial.
			if (bone_type == "cat")
				strColor = "_" + Stat.colInitial[(int)this.attr];

			texEyePain = UITexContainer.single.GetTex(strEyePain + strColor);
			texFacePain = UITexContainer.single.GetTex(strFacePain + strColor);
			
			texEyeWink = new Texture[3];
			for (int i = 0; i < 3; ++i)
			{
				string key = strEye + i.ToString() + strColor;
				texEyeWink[i] = UITexContainer.single.GetTex(key);
			}
			
			timeToEmotion = Time.timeSinceLevelLoad;
			// Each unit's first wink comes at its own random time, up to five seconds after setup.
			timeToWink = Time.timeSinceLevelLoad + UnityEngine.Random.Range(0.0f, 5.0f);
			
			enableEmotion = (custom_nor_ani.Length == 0);
		}

		private void _build_physic(Transform parent, bool check_physic)
		{
			// Once a node's name contains "<Physic>", the flag is passed down, so that node and
			// every descendant have PhysicBase disabled.
			if (parent.name.Contains("<Physic>"))
				check_physic = true;

			if (check_physic)
			{
				PhysicBase pb = parent.GetComponent<PhysicBase>();
				if (pb != null)
					pb.enabled = false;
			}
            
            for (int i = 0; i < parent.childCount; i++)
            	_build_physic(parent.GetChild(i), check_physic);
		}

        private void _collect_bone()
        {
            if (transCore == null)
                return;
            _collect_bone(transCore);
        }

        private void _collect_bone(Transform parent)
        {
            if(parent.childCount == 0)
            {
                return;
            }


            if(parent.childCount > 0)
            {
                Transform child0 = parent.GetChild(0);

                // This holds when the first underscore is the last character, as in "Hand_" but
                // not "L_Hand_"; an empty name also matches, since both sides are -1. Such a child
                // marks the parent as a bone tip: it is removed and the parent's other children
                // are not visited.
                if(child0.name.IndexOf(bipDelim) == child0.name.Length - 1) //"<something>_"
                {
                    // One more weight point
                    if(parent.childCount == 1)
                        listEndBone.Add(parent);

                    // Destroy takes effect at the end of the frame, so destroyed children still
                    // count in childCount and GetChild during this pass. That is why the second
                    // loop below must skip Bip0 names itself.
                    DestroyObject(child0.gameObject);

                    return;
                }
            }

			// Children whose names start with "Bip0" are removed. If one was the parent's only
			// child, the parent becomes an end bone and recursion stops.
			bool isOnlyChild = (parent.childCount == 1);
			bool checkBip = false;
			for (int i=0; i<parent.childCount; i++)
			{
				Transform child = parent.GetChild(i);
				if (child.name.IndexOf("Bip0") == 0)
				{
					checkBip = true;
					DestroyObject(child.gameObject);
					
					if (isOnlyChild)
					{
						listEndBone.Add(parent);
						return;
					}
				}
			}
			
			for (int i=0; i<parent.childCount; i++)
			{
				Transform child = parent.GetChild(i);
				
				if (checkBip && child.name.IndexOf("Bip0") == 0)
					continue;
				
				_collect_bone(child);
			}
        }
                  
		private void _collect_shader()
		{
            // Only direct children other than "core" are scanned, and only their
            // SkinnedMeshRenderer materials, so deeper renderers are untouched by the shader
            // helpers.
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform t = transform.GetChild(i);
                if(t == null)
                {
                    t = transform;
                }

                if(t.name == "core")
                {
                    continue;
                }

                SkinnedMeshRenderer smr = t.GetComponent<SkinnedMeshRenderer>();
                if(smr == null)
                    continue;
                
                smr.quality = (Application.loadedLevelName == "Battle")
                    ? SkinQuality.Bone1 : SkinQuality.Bone2;

                if(smr.materials == null || smr.materials.Length == 0)
                    continue;
                    
                // Renderer.materials returns per-renderer material instances, so changes made
                // through listSavedShader affect only this unit.
                foreach(Material m in smr.materials)
                {
                    if (m == null)
                    {
                        Debug.LogError("Can not found Material " + name + "(" + smr.name + ")");
                        continue;
                    }
                        
                    if(m.shader == null)
                        continue;
                    
                    m.renderQueue = renderQueue;
                    
                    listSavedShader.Add(new SavedShader(m, useStandMotion ? outline_width_home : outline_width));
                }
            }
		}

		/// <summary>
		/// Builds an axis-aligned box around the world positions of the end bones. With none, it
		/// returns a zero radius centred on the unit.
		/// </summary>
		public void CalcBoneBound(out Vector3 radius, out Vector3 center)
		{
			// Default
			radius = Vector3.zero;
			center = transform.position;

			if (listEndBone.Count == 0)
				return;
			
			Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);

			foreach (Transform trans in listEndBone)
			{
				Vector3 v = trans.position;
				
				if (v.x < min.x) min.x = v.x;
				if (v.x > max.x) max.x = v.x;
				
				if (v.y < min.y) min.y = v.y;
				if (v.y > max.y) max.y = v.y;
				
				if (v.z < min.z) min.z = v.z;
				if (v.z > max.z) max.z = v.z;
			}
			
			// For end bones at (0,0,0) and (2,4,0), the centre is (1,2,0) and the radius, which is
			// half the extent per axis, is (1,2,0).
			center = (min + max) * 0.5f;
			radius = (max - min) * 0.5f;
		}
                
		protected void _change_shader(Shader shader)
		{
			// The new shader passes through the same ShaderReplace lookup as in SavedShader;
			// _recover_shader undoes it from each saved shader.
			shader = UITexContainer.single.ShaderReplace (shader);

			foreach(SavedShader sp in listSavedShader)
				sp.material.shader = shader;
		}
                
		protected void _recover_shader()
		{
			foreach(SavedShader sp in listSavedShader)
				sp.material.shader = sp.saved;
		}

		protected void _recover_outline()
		{
			foreach(SavedShader sp in listSavedShader)
			{
				if(!sp.outlined)
					continue;
				
				sp.material.SetFloat(Shader.PropertyToID("_Outline"), useStandMotion ? outline_width_home : outline_width);
				sp.material.SetColor(Shader.PropertyToID("_OutlineColor"), sp.outline);
			}
		}

		protected void _set_shader_tex(string key, Texture tex)
		{
			foreach(SavedShader sp in listSavedShader)
				sp.material.SetTexture(key, tex);
		}
        
		protected void _set_shader_col(string key, Color col)
		{
			foreach(SavedShader sp in listSavedShader)
				sp.material.SetColor(key, col);
		}
        
		protected void _set_shader_val(string key, float val)
		{
			foreach(SavedShader sp in listSavedShader)
				sp.material.SetFloat(key, val);
		}
        
		protected void _set_shader_emi_rate(float rate)
		{
			// Scales the saved emission, alpha included: rate 0.5 on (0.8, 0.4, 0.2, 1) gives
			// (0.4, 0.2, 0.1, 0.5), and rate 1 restores it.
			foreach(SavedShader sp in listSavedShader)
				sp.material.SetColor("_Emission", sp.emission * rate);
		}

		protected void _set_shader_outline_width(float width)
		{
			foreach(SavedShader sp in listSavedShader)
			{
				if(!sp.outlined)
					continue;

				sp.material.SetFloat("_Outline", width);
			}
		}
        
		protected void _set_shader_outline_color(Color col)
		{
			foreach(SavedShader sp in listSavedShader)
			{
				if(!sp.outlined)
					continue;
                
				sp.material.SetColor("_OutlineColor", col);
			}
		}

		protected void _set_shader_alpha(float alpha)
		{
			foreach(SavedShader sp in listSavedShader)
			{
				// Only the alpha of the saved colours is replaced, so repeated calls do not
				// compound.
				Color colEmi = sp.emission;
				colEmi.a = alpha;
				
				sp.material.SetColor("_Emission", colEmi);
				
				if(sp.outlined)
				{
					Color colOut = sp.outline;
					colOut.a = alpha;

					sp.material.SetColor("_OutlineColor", colOut);
				}
			}
		}
        
        protected void AddAniClip(AniCat cat)
        {
            string strAniName = ani_names[(int)cat];
            if (string.IsNullOrEmpty(strAniName))
                return;
            
            AnimationClip clip = AniContainer.single.GetAnimation(strAniName);
            if (clip)
                animation.AddClip(clip, strAniName);
            else
            {
                // A missing clip clears the name, so the category later counts as absent and its
                // event is never loaded.
                ani_names[(int)cat] = string.Empty;
                return;
            }
            
            string strEvtName = evt_names[(int)cat];
            if (string.IsNullOrEmpty(strEvtName))
                return;

            aniEvent[(int)cat] = EventContainer.single.GetAniEvents(strEvtName);
        }

		public void ReloadEvent(string name)
		{
			for (int i = 0; i < (int)AniCat.Max; ++i)
			{
				if (evt_names[i] != name)
					continue;
				
				Debug.Log("replaced event '" + name + "' in unit");
				aniEvent[i] = EventContainer.single.GetAniEvents(name);
			}
		}

        public bool ExistAnimation(AniCat cat)
        {
            if (cat >= AniCat.Max) 
                return false;
            
            string strAniName = ani_names[(int)cat];

            if (string.IsNullOrEmpty(strAniName))
                return false;
            
            // This checks the container, not the clips actually added to this Animation component.
            return AniContainer.single.isExist(strAniName);
        }
        
        public void PlayAnimation(AniCat cat)
        {
            string strAniName = ani_names[(int)cat];
            if (string.IsNullOrEmpty(strAniName))
                return;
            
            // While groggy, a request for Nor plays the Pain clip instead if one was added, and
            // switches the face to pain. catAni still records Nor.
            if (groggy && cat == AniCat.Nor)
            {
                string strPainName = ani_names[(int)AniCat.Pain];
                AnimationClip clipPain = animation.GetClip(strPainName);
                if (clipPain != null)
                {
                    strAniName = strPainName;
                                        
                    if (enableEmotion && emotion != Emotion.Pain)
                        _pain_emotion();
                }
            }
            
            if (physic != null)
            {
                if (cat == AniCat.Nor || cat == AniCat.Victory) 
                    physic.activated = false;
                else 
                    physic.activated = true;
            }
            
            // Rewind restarts a clip that is already playing, so replaying a category begins at
            // time zero.
            animation.Rewind();            
            animation.Play(strAniName);

            // In battle, returning to Nor resets the local rotation of units whose footprint is
            // not square.
            if (cat == AniCat.Nor)
            if (horizon != vertical)
            if (inBattle)
            {
                transform.localRotation = Quaternion.identity;
            }
            
            if (enableEmotion)
            {
                if (cat == AniCat.Pain)
                    _pain_emotion();
            }

            catAni = cat;
            nowEvent = aniEvent[(int)cat];

            // Event time is measured from here, so Update passes the time since this play began.
            idxEventKey = -1;
            timeStartEvent = Time.timeSinceLevelLoad;
        }

        public AniEvent GetEvent(AniCat cat)
        {
            return aniEvent[(int)cat];
        }

        public float GetAniLength(AniCat cat)
        {
            string type = cat.ToString();
            string ani_name = ani_names[(int)cat];
            // An empty slot yields 0 instead of indexing a missing AnimationState.
            if (string.IsNullOrEmpty(ani_name))
                return 0;            
            return animation[ani_name].length;
        }

        public float GetAniPos()
        {
            string aniName = ani_names[(int)catAni];
            return animation[aniName].time;
        }

        public void SetAniPos(float pos)
        {
            string aniName = ani_names[(int)catAni];
            animation[aniName].time = pos;
        }

        public void SetAniPosForEditor(float pos)
        {
            string aniName = ani_names[(int)catAni];
            animation[aniName].time = pos;
            // Sample applies the pose at once, without waiting for the next animation update.
            animation.Sample();
        }

        public void SetAniSpd(AniCat cat, float spd)
        {
            string strAniName = ani_names[(int)cat];
            animation[strAniName].speed = spd;
        }

        protected virtual void _set_auto_rotation()
        {

        }

        protected virtual void Update()
        {
			if (enableEmotion) _update_emotion();

			if (transShadow && transCore)
			{
				// The shadow follows the core's local x and z but stays at a fixed height just
				// above the ground.
				Vector3 v = transCore.localPosition;
				v.y = 0.002f;
				transShadow.localPosition = v;
			}

			// Idle plays once, and when it stops the unit returns to Nor.
			if (catAni == AniCat.Idle)
				if (!animation.isPlaying)
					PlayAnimation (AniCat.Nor);
			
            //Updating animation event
            if (nowEvent == null) return;
            nowEvent.Update(ref idxEventKey, Time.timeSinceLevelLoad - timeStartEvent, transform, catAni);
        }

		private void _recover_emotion_nor()
		{
			emotion = Emotion.Nor;
			
			timeToEmotion = Time.timeSinceLevelLoad;
			timeToWink = Time.timeSinceLevelLoad + UnityEngine.Random.Range(0.0f, 5.0f);
			
			matEye.mainTexture = texEyeOrigin;
			matFace.mainTexture = texFaceOrigin;
		}

		private void _update_emotion()
		{
			if (emotion == Emotion.Nor)
			{
				if (timeToWink < Time.timeSinceLevelLoad)
				{
					stepWink = 0;
					emotion = Emotion.Wink;
					
					matEye.mainTexture = texEyeWink[0];
					
					timeToEmotion = Time.timeSinceLevelLoad;
				}
			}
			else if (emotion == Emotion.Wink)
			{
				float time = Time.timeSinceLevelLoad - timeToEmotion;
				
				// This moves at most one step per frame, every 0.02 seconds from the wink's start.
				// Steps 1, 2, 4 and 5 show frames 1, 2, 1 and 0. Step 3 is skipped because its
				// frame equals step 2's. Step 6, at 0.10 seconds or later, restores the normal
				// face.
				if (time >= stepWink * 0.02f)
				{
					++stepWink;
					
					if (stepWink >= stepWinkTex.Length)
					{
						_recover_emotion_nor();					
					}
					else if (stepWink != 3)
					{
						matEye.mainTexture = texEyeWink[stepWinkTex[stepWink]];
					}
				}
			}
			else if (emotion == Emotion.Pain)
			{
				float time = Time.timeSinceLevelLoad - timeToEmotion;

				bool inGroggy = (groggy && (catAni == AniCat.Nor));

				// The pain face lasts at least half a second and is held for as long as the unit
				// is groggy in Nor.
				if (time > 0.5f && !inGroggy)
				{
					_recover_emotion_nor();
				}
			}
		}
		
		private void _pain_emotion()
		{
			emotion = Emotion.Pain;
			
			timeToEmotion = Time.timeSinceLevelLoad;
			
			matEye.mainTexture = texEyePain;
			matFace.mainTexture = texFacePain;
		}

		public void SetEyeTex(Texture tex)
		{
			matEye.mainTexture = tex;
		}

		public void SetFaceTex(Texture tex)
		{
			matFace.mainTexture = tex;
		}

		// ========================================================================== //

		private void _combine_mesh()
		{
		}
	}
}
