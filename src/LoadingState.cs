/*
 * Runs the loading screen. Awake starts loading the UI texture scene, and Start starts the other
 * data scenes unless a one-time skip flag is set. Other code reports per-category progress through
 * SetGaugeRate, and Update blends it into the gauge, starts follow-up loads, ramps up
 * Time.timeScale and hides the screen once everything has loaded. single locates the instance
 * lazily.
 */
using UnityEngine;

public class LoadingState : MonoBehaviour {

	public enum Category
	{
		None = -1,
		Data,
		Effect,
		Event,
		Max,
	}

	static LoadingState _instance;
	
	public bool completed = false;
	float now_fill = 0f;
	bool startLoadEvt = false;
	bool startLoadShop = false;
	bool effCreated = false;

	UILabel uiDesc;
	UISprite uiGauge;

	AsyncOperation asyncMusic;
	AsyncOperation asyncDict;
	AsyncOperation asyncAni;
	AsyncOperation asyncEffect;
	AsyncOperation asyncUITex;
	AsyncOperation asyncUnit;
	AsyncOperation asyncSound;

	float timeToFill = 0;

	/// <summary>
	/// Progress per category from 0 to 1; partCat weights Data, Effect and Event by 0.3, 0.5 and
	/// 0.2, which sum to 1.
	/// </summary>
	float[] stateCat = new float[(int)Category.Max];
	float[] partCat = new float[]{0.3f, 0.5f, 0.2f};

	private bool move_title = false;

	void Awake()
	{
		asyncUITex = Application.LoadLevelAdditiveAsync("DataUITex");
	}
	
	// Use this for initialization
	void Start () {
		// Skipping marks loading complete at once, although Awake has already started the texture
		// scene load.
		if(Info.pass_loading_onetime)
		{
			_instance = this;
			Info.pass_loading_onetime = false;
			Time.timeScale = 1.0f;
			completed = true;
			gameObject.SetActive(false);
			return;
		}

		uiDesc = Any.GetChild<UILabel>(transform, "Msg");
		uiGauge = Any.GetChild<UISprite>(transform, "Gauge");

		asyncMusic = Application.LoadLevelAdditiveAsync("DataMusic");
		asyncDict = Application.LoadLevelAdditiveAsync("DataDict");
		asyncAni = Application.LoadLevelAdditiveAsync("DataAnimation");
		asyncEffect = Application.LoadLevelAdditiveAsync("DataEffect");
		asyncUnit = Application.LoadLevelAdditiveAsync("DataUnit");
		asyncSound = Application.LoadLevelAdditiveAsync("DataSound");
	}
	
	// Update is called once per frame
	void Update () {
		float target = 0f;
		for(Category cat=Category.Data; cat!=Category.Max; cat++)
			target += stateCat[(int)cat] * partCat[(int)cat];

		// Eases 10% of the gap per frame towards 1.1 times the target, so a full target drives the
		// gauge past 1 and the clamp lands it exactly on 1.0, which the completion check below
		// needs.
		now_fill += (target*1.1f - now_fill) * 0.1f;
		if(now_fill > 1f) now_fill = 1f;
		uiGauge.fillAmount = now_fill;

		// The Event scene starts loading once the Effect category is full, and billing initializes
		// once the Data category is full.
		if(!startLoadEvt && stateCat[(int)Category.Effect] >= 1f)
		{
			Application.LoadLevelAdditiveAsync("DataEvent");
			startLoadEvt = true;
		}

		if(!startLoadShop && stateCat[(int)Category.Data] >= 1f)
		{
			startLoadShop = true;
			JBillingMgr.Obj.Init();
		}

		if(!effCreated && EffectSys.EffManager.exist && EffectSys.EffManager.single.ready_ui)
		{
			effCreated = true;
			EffectSys.EffManager.single.activated = true;
		}

		if(now_fill > 0.3f)
		{
			if(!move_title)
			{
				move_title = true;
			}

			// Game time ramps from 0 at fill 0.3 to full speed near fill 0.97; fill 0.5 gives 0.3.
			Time.timeScale = Mathf.Min(1f, (now_fill - 0.3f) * 1.5f);
		}

		if(now_fill == 1.0f)
		{
			bool comp = true;
			for(Category cat=Category.Data; cat!=Category.Max; cat++)
				if(stateCat[(int)cat] < 1f) comp = false;

			if(asyncMusic.progress < 1 || asyncDict.progress < 1 || asyncAni.progress < 1 || asyncEffect.progress < 1 || asyncUITex.progress < 1 || asyncUnit.progress < 1 || asyncSound == null || asyncSound.progress < 1)
			{
				comp = false;
			}

			if(comp == false)
			{
				// The first incomplete frame at full gauge records the time. After 8 seconds one
				// message names the stalled load, with later checks overwriting earlier ones; -1
				// stops it repeating.
				if(timeToFill == 0)
					timeToFill = Time.realtimeSinceStartup;
				else if(timeToFill > 0 && timeToFill + 8f < Time.realtimeSinceStartup)
				{
					timeToFill = -1;
					// 자세한 정보 출력
					if(asyncMusic.progress < 1)
						uiDesc.text = "Can not load to Music";
					if(asyncDict.progress < 1)
						uiDesc.text = "Can not load to Dictionary";
					if(asyncAni.progress < 1)
						uiDesc.text = "Can not load to Animation";
					if(asyncEffect.progress < 1)
						uiDesc.text = "Can not load to Effect";
					if(asyncUITex.progress < 1)
						uiDesc.text = "Can not load to Texture";
					if(asyncUnit.progress < 1)
						uiDesc.text = "Can not load to Unit";
					if(asyncSound == null || asyncSound.progress < 1)
						uiDesc.text = "Can not load to Sound";
				}
			}

			if(comp && !completed)
			{
				Time.timeScale = 1.0f;
				completed = true;
				gameObject.SetActive(false);
			}
		}
	}

	public static void SetGaugeRate(Category cat, float rate)
	{
		// None and Max are ignored, and the call does nothing when no instance exists.
		if(cat == Category.None || cat == Category.Max) return;

		if(single)
			single.stateCat[(int)cat] = rate;
	}

	public static LoadingState single
	{
		get
		{
			if(_instance == null) {
				_instance = (LoadingState)FindObjectOfType(typeof(LoadingState));
				if(_instance == null) {
					return null;
				}
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// Clears the cached instance so the next single access searches the scene again.
	/// </summary>
	public static void DeleteSingle()
	{
		_instance = null;
	}
}
