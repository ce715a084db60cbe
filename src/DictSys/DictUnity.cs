using UnityEngine;
using JDict;

namespace DictSys
{
	/// <summary>
	/// The object of the additive data scene DataDict. Loads every game-data table from the
	/// Resources folder Dict when it wakes, keeps them for the whole run, and reports the Data part
	/// of the loading gauge as done.
	/// </summary>
	public class DictUnity : MonoBehaviour
	{
		public const string PATH = "Dict";

		static DictUnity _instance;

		public JDictSkill			InfoSkill			= new JDictSkill();
		public JDictUnit			InfoUnit			= new JDictUnit();
		public JDictMonster			InfoMonster			= new JDictMonster();
		public JDictBuffEffect		InfoBuffEffect		= new JDictBuffEffect();
		public JDictSettings		InfoSettings		= new JDictSettings();
		public JDictShop			InfoShop			= new JDictShop();
		public JDictDungeon			InfoDungeon			= new JDictDungeon();
		public JDictItem			InfoItem			= new JDictItem();
		public JDictBoss			InfoBoss			= new JDictBoss();
		public JDictReward			InfoReward			= new JDictReward();
		public JDictRandomBox		InfoRandomBox		= new JDictRandomBox();
		public JDictPVP				InfoPVP				= new JDictPVP();
		public JDictAchieve			InfoAchieve			= new JDictAchieve();
		public JDictTuto			InfoTutorial		= new JDictTuto();
		public JDictGuild			InfoGuild			= new JDictGuild();
		public JDictTips			InfoTip				= new JDictTips();
		public JDictGoogleService	InfoGoogleService	= new JDictGoogleService();
		public JDictStory			InfoStory			= new JDictStory();
		public JDictWorldBoss		InfoWorldBoss		= new JDictWorldBoss();

		public static DictUnity single
		{
			get
			{
				if (_instance == null)
					_instance = (DictUnity)FindObjectOfType(typeof(DictUnity));
				return _instance;
			}
		}

		public static bool exist_single
		{
			get { return single != null; }
		}

		void Awake()
		{
			// The data scene is loaded again by every loading screen; the first object stays.
			if (_instance != null && _instance != this)
			{
				Destroy(gameObject);
			}
			else
			{
				_instance = this;
				DontDestroyOnLoad(gameObject);
				LoadAll();
			}

			LoadingState.SetGaugeRate(LoadingState.Category.Data, 1f);
		}

		/// <summary>
		/// Loads the tables in one pass; a table that fails is logged and left empty or partly
		/// filled, and the others still load.
		/// </summary>
		public bool LoadAll()
		{
			bool bOK = true;
			bOK &= Check(InfoSkill.LoadInfo(PATH), "Skill");
			bOK &= Check(InfoUnit.LoadInfo(PATH), "Unit");
			bOK &= Check(InfoMonster.LoadInfo(PATH), "Monster");
			bOK &= Check(InfoBuffEffect.LoadInfo(PATH), "BuffEffect");
			bOK &= Check(InfoSettings.LoadInfo(PATH), "Settings");
			bOK &= Check(InfoShop.LoadInfo(PATH), "Shop");
			bOK &= Check(InfoDungeon.LoadInfo(PATH), "Dungeon");
			bOK &= Check(InfoItem.LoadInfo(PATH), "Item");
			bOK &= Check(InfoReward.LoadInfo(PATH), "Reward");
			bOK &= Check(InfoRandomBox.LoadInfo(PATH), "RandomBox");
			bOK &= Check(InfoPVP.LoadInfo(PATH), "PVP");
			bOK &= Check(InfoAchieve.LoadInfo(PATH), "Achieve");
			bOK &= Check(InfoTutorial.LoadInfo(PATH), "Tutorial");
			bOK &= Check(InfoGuild.LoadInfo(PATH), "Guild");
			bOK &= Check(InfoTip.LoadInfo(PATH), "Tip");
			bOK &= Check(InfoGoogleService.LoadInfo(PATH), "GoogleService");
			bOK &= Check(InfoStory.LoadInfo(PATH), "Story");
			return bOK;
		}

		static bool Check(bool bLoaded, string strName)
		{
			if (!bLoaded)
				Debug.LogError("DictUnity: cannot load the " + strName + " tables");
			return bLoaded;
		}
	}
}
