using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace EffectSys
{
	/// <summary>
	/// Effect templates (read from the effect XML files), their materials and textures, and the
	/// effects alive in the scene: each gets one child per template object, driven over the
	/// template's time (SetRate 0..1, counted while it is shown) and then destroyed. Effects are made
	/// only while activated: RemoveAll ends them before a scene change and Activate allows them again
	/// once the next scene is in.
	/// </summary>
	public class EffManager : MonoBehaviour
	{
		private class EffRun
		{
			public Effect eff;
			public List<EffChild> listChild = new List<EffChild>();
			public float time = 0f;
		}

		private static bool created = false;
		private static EffManager _instance = null;

		public TextAsset[] xmlEffects = new TextAsset[0];
		public Material[] materials = new Material[0];
		public Texture[] textures = new Texture[0];

		private Dictionary<string, EffTemplate> dicTemplate = new Dictionary<string, EffTemplate>();
		private Dictionary<string, Material> dicMaterial = new Dictionary<string, Material>();
		private Dictionary<string, Texture> dicTex = new Dictionary<string, Texture>();
		private List<EffRun> listEffect = new List<EffRun>();

		[HideInInspector]
		public bool activated = false;
		[HideInInspector]
		public bool ready_ui = false;		// templates are read; LoadingState then activates

		private void Awake()
		{
			if (created)
			{
				Destroy(this.gameObject);
				return;
			}
			created = true;
			_instance = this;
			DontDestroyOnLoad(this.gameObject);

			foreach (TextAsset ta in xmlEffects)
			{
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(ta.text);
				foreach (XmlNode node in doc.DocumentElement.ChildNodes)
				{
					XmlElement elt = node as XmlElement;
					if (elt != null && elt.Name == "effect")
					{
						EffTemplate template = EffTemplate.Read(elt);
						dicTemplate[template.name] = template;
					}
				}
			}
			foreach (Material mat in materials)
				dicMaterial[mat.name] = mat;
			foreach (Texture tex in textures)
				dicTex[tex.name] = tex;

			ready_ui = true;
			LoadingState.SetGaugeRate(LoadingState.Category.Effect, 1f);
		}

		public static bool exist
		{
			get
			{
				if (_instance == null)
					_instance = FindObjectOfType(typeof(EffManager)) as EffManager;

				return _instance != null;
			}
		}

		public static EffManager single
		{
			get
			{
				if (!exist)
				{
					Debug.LogError("Can not found object 'EffManager'");
					return null;
				}

				return _instance;
			}
		}

		public EffTemplate GetTemplate(string name)
		{
			EffTemplate template;
			dicTemplate.TryGetValue(name, out template);
			return template;
		}

		public Material GetMaterial(string name)
		{
			Material mat;
			dicMaterial.TryGetValue(name, out mat);
			return mat;
		}

		public Texture GetTex(string name)
		{
			Texture tex;
			dicTex.TryGetValue(name, out tex);
			return tex;
		}

		// Effect at a place of the world.
		public Effect AddFreeEff(string name, Vector3 pos)
		{
			Effect eff = Create(name, null, null);
			if (eff != null)
				eff.transform.position = pos;

			return eff;
		}

		// Effect of a unit, made beside it (in its parent's space).
		public Effect AddUnitEff(string name, Transform transUnit)
		{
			return Create(name, transUnit.parent, transUnit);
		}

		internal Effect Create(string name, Transform trParent, Transform transUnit)
		{
			if (!activated)
				return null;

			EffTemplate template = GetTemplate(name);
			if (template == null)
			{
				Debug.LogError("Can not found effect '" + name + "'");
				return null;
			}

			GameObject goEff = new GameObject("eff_" + name);
			if (trParent != null)
			{
				goEff.transform.parent = trParent;
				goEff.transform.localPosition = Vector3.zero;
				goEff.transform.localRotation = Quaternion.identity;
				goEff.transform.localScale = Vector3.one;
				goEff.layer = trParent.gameObject.layer;
			}
			if (transUnit != null)
				goEff.layer = transUnit.gameObject.layer;

			Effect eff = goEff.AddComponent<Effect>();
			eff.template = template;
			eff.transUnit = transUnit;

			EffRun run = new EffRun();
			run.eff = eff;
			foreach (EffObj obj in template.listObj)
			{
				GameObject goChild = new GameObject(obj.name);
				goChild.transform.parent = goEff.transform;
				goChild.layer = goEff.layer;
				goChild.AddComponent<MeshFilter>();
				goChild.AddComponent<Renderer>();		// a MeshRenderer in Unity; the engine stand-in has the base class only

				EffChild child = (EffChild)goChild.AddComponent(obj.childType);
				child.inverse_x = (transUnit != null && transUnit.lossyScale.x < 0);
				child.Init(eff, obj);
				run.listChild.Add(child);
			}

			listEffect.Add(run);
			return eff;
		}

		private void Update()
		{
			listEffect.RemoveAll(run => run.eff == null);
			foreach (EffRun run in listEffect.ToArray())
			{
				// Effect.SetDelay keeps the children hidden until the delay is over.
				Transform trEff = run.eff.transform;
				if (trEff.childCount > 0 && !trEff.GetChild(0).gameObject.activeSelf)
					continue;

				run.time += Time.deltaTime;
				float rate = (run.eff.template.time > 0f) ? Mathf.Clamp01(run.time / run.eff.template.time) : 1f;
				foreach (EffChild child in run.listChild)
				{
					if (child != null)
						child.SetRate(rate);
				}

				if (run.time >= run.eff.template.time)
					_destroy(run);
			}
		}

		static void _destroy(EffRun run)
		{
			if (run.eff != null)
				Destroy(run.eff.gameObject);
			foreach (EffChild child in run.listChild)
			{
				if (child != null)
					Destroy(child.gameObject);
			}
		}

		public void RemoveAll()
		{
			foreach (EffRun run in listEffect)
				_destroy(run);
			listEffect.Clear();
			activated = false;
		}

		public void Activate()
		{
			activated = true;
		}
	}
}
