/*
 * Runs one battle as a per-frame state machine. Start builds the field (party, helpers, monster
 * blocks, boss) and enters Ready. Each Update first prunes destroyed units, expires buffs and
 * split banners and ends finished skills. Then, by state, it joins new units, rotates extern
 * helpers, starts queued attacks and checks the fight. When the visible monsters die but more
 * remain, the grid advances and the state goes Moving, then Ready. When no monsters remain or the
 * party falls, the battle completes, the finish request goes out and the result page is shown
 * after a delay. Hits and buffs arrive as animation events that Awake registers by name.
 */
using System.Collections.Generic;
using UnityEngine;
using ContainerSys;
using EventSys;
using JClass;
using JDict;
using UnitSys;

namespace WorldSys
{
	/// <summary>
	/// Update has no case for Targeting or WaittingResult, so attacks and checks pause in those
	/// states.
	/// </summary>
	public enum StateBattle
	{
		Ready,
		Moving,
		Battle,
		Targeting,
		Victory,
		Fail,
		WaittingResult,
	}

	/// <summary>
	/// The battle field (object "World" of the Battle scene). It places the party and the monster
	/// blocks of the dungeon on a grid of columns (x) and three rows (z), runs the queued attacks
	/// of the units, applies hits and buffs from the units' animation events, moves the party to
	/// the next block when the monsters in front are dead, and ends the battle: it sends the
	/// finish request of the dungeon type and shows the result popup the reply opens.
	/// Active grid: the party stands on columns active_x..active_x+2 (front active_x+2), the
	/// monsters being fought on active_x+5..active_x+7 (front active_x+5); a grid index is
	/// column-from-front * 3 + row.
	/// </summary>
	public class World : MonoBehaviour
	{
		public enum SpcSplit
		{
			Atk,
			Buff,
		}

		/// <summary>
		/// One queued attack: the unit and the animation category that _run_actions will start.
		/// </summary>
		class Action
		{
			public UnitBattle unit;
			public AniCat cat;
		}

		/// <summary>
		/// A value added to unit.buffVal[type] until timeEnd; _remove_buff subtracts the same
		/// value, so buffVal holds the sum of the live entries. A timeEnd of float.MaxValue means
		/// it lasts all battle.
		/// </summary>
		class Buff
		{
			public UnitBattle unit;
			public int type;
			public float value;
			public float timeEnd;
		}

		/// <summary>
		/// A banner interval; only the kind and the two times drive the display.
		/// </summary>
		class Split
		{
			public UnitBattle unit;
			public SpcSplit spc;
			public float timeStart;
			public float timeEnd;
		}

		public static World single;

		public Camera cam;
		public Background background;
		public Shader shd_alpha;
		public Shader shd_dissolve;
		public Shader shd_solid;
		/// <summary>
		/// One dissolve texture per unit attribute, indexed by EUnitAttr.
		/// </summary>
		public Texture[] tex_dissolve = new Texture[(int)EUnitAttr.eMAX];

		public StateBattle state = StateBattle.Ready;
		/// <summary>
		/// Leftmost party column. All active-grid math is relative to it, and only _advance moves
		/// it after Build.
		/// </summary>
		public int active_x;
		/// <summary>
		/// Set by _calc_width: at least active_x + 8, widened to the back column of the furthest
		/// monster.
		/// </summary>
		public int width;
		/// <summary>
		/// The active_x at which the boss block's first column is the monster front; set by
		/// _place_boss_block.
		/// </summary>
		public int boss_interval;
		/// <summary>
		/// Grid index chosen by the player; -1 means none.
		/// </summary>
		public int targetManual = -1;
		public bool pushTargeting;

		public List<UnitBattle> listFriendly = new List<UnitBattle>();
		public List<UnitBattle> listOpponent = new List<UnitBattle>();
		public List<UnitBattle> listExternUnit = new List<UnitBattle>();
		public List<int> listLeaderSkillUID = new List<int>();
		public AdjustLeaderSkill[] m_arLeaderSkillAdjust;
		public AdjustGuildBuff m_arGuildBuffAdjust;

		public UnitBattle unitFriendHelper;
		public UnitBattle unitCurExternHelper;
		public UnitBattle m_unitBoss;
		/// <summary>
		/// Index into listExternUnit of the helper now fighting; it only grows, so rotation calls
		/// each helper at most once.
		/// </summary>
		public int curExternUintIdx;
		public bool alreadyRunHelper;

		/// <summary>
		/// Sent with the boss damage update and with the guild raid and world boss finish requests.
		/// </summary>
		public float fBossDmg;
		/// <summary>
		/// Dungeon multipliers; _set_rate keeps them at 1 when the table gives zero or less.
		/// </summary>
		public float atk_rate_diff = 1f;
		public float hp_rate_diff = 1f;

		public float m_timeFinish;
		public GUIPage resultPage;
		/// <summary>
		/// Set once the end is under way; _finish does nothing while it is set.
		/// </summary>
		public bool appreciate_complete;

		public const float timeReady = 1.0f;
		public const float timeShowResult = 2.5f;
		/// <summary>
		/// Moving ends after 8 s even if some units have not arrived.
		/// </summary>
		public const float timeMoveLimit = 8f;
		public const float timeLabel = 1f;

		List<Action> listAction = new List<Action>();
		List<Buff> listBuff = new List<Buff>();
		List<Split> listSplit = new List<Split>();
		/// <summary>
		/// Units already passed to JoinBattle, so each unit joins only once.
		/// </summary>
		HashSet<UnitBattle> setJoined = new HashSet<UnitBattle>();
		int nextUnitUID;
		int nextBuffUID;
		float timeState;
		bool completed;
		bool notifiedLoad;
		bool tutoBattle;
		bool alreadyCalledHelper;
		/// <summary>
		/// -1 until the first extern helper is called; afterwards the time of the next switch.
		/// </summary>
		float timeNextExtern = -1f;
		/// <summary>
		/// Restored by EndTargeting.
		/// </summary>
		StateBattle stateBeforeTargeting = StateBattle.Battle;

		public float blockProgress
		{
			// e.g. active_x 6 with boss_interval 12 gives 0.5; with boss_interval 0 (tutorial,
			// PvP, single-boss fights) it is 1.
			get { return boss_interval > 0 ? (float)active_x / boss_interval : 1f; }
		}

		#region Unity
		void Awake()
		{
			// The static event handlers reach the world only through single.
			single = this;
			gameObject.name = "World";
			if (cam == null)
				cam = GetComponentInChildren<Camera>();
			// Without a camera in the children, one is created at a fixed offset above and behind
			// the grid.
			if (cam == null)
			{
				GameObject goCam = new GameObject("Camera");
				goCam.transform.parent = transform;
				goCam.transform.localPosition = new Vector3(3.5f, 9f, -17f);
				cam = goCam.AddComponent<Camera>();
			}
			if (shd_alpha == null) shd_alpha = Shader.Find("JCR/Alpha");
			if (shd_dissolve == null) shd_dissolve = Shader.Find("JCR/Dissolve");
			if (shd_solid == null) shd_solid = Shader.Find("JCR/Solid");

			// Animation event names are bound to the static handlers; OnDestroy unregisters the
			// same names.
			EventKey.RegisterRunable("hit_target", EvtHitTarget);
			EventKey.RegisterRunable("buff_target", EvtBuffTarget);
			EventKey.RegisterRunable("make_eff", EvtMakeEff);
			EventKey.RegisterRunable("dash", EvtDash);
			EventKey.RegisterRunable("sound", EvtSound);
		}

		void OnDestroy()
		{
			EventKey.UnregisterRunable("hit_target");
			EventKey.UnregisterRunable("buff_target");
			EventKey.UnregisterRunable("make_eff");
			EventKey.UnregisterRunable("dash");
			EventKey.UnregisterRunable("sound");
			if (single == this)
				single = null;
			// Time scale is put back to 1, since BoostBattle may have doubled it.
			Time.timeScale = 1f;
		}

		void Start()
		{
			Build();
			_set_state(StateBattle.Ready);
		}

		void Update()
		{
			// Runs once, on the first frame the battle page exists: it marks loading done, builds
			// the portraits from the already built listFriendly and runs the tutorial check for
			// adventure dungeons.
			if (!notifiedLoad && Info.pgBattle != null)
			{
				notifiedLoad = true;
				Info.pgBattle.CompleteLoad();
				_build_char_slots();
				if (Info.m_eCurDunType == EDunType.eDunAdv && !tutoBattle && !Info.is_pvp)
					SceneSys.JStory.obj.Check(ETutoCheck.ePVEBattle, Info.m_sCurSelectedDunID, Info.m_eCurSelectedDunDiff);
			}

			// These steps run in every state, including Victory and Targeting.
			_clean_lists();
			_update_buff();
			_update_split();
			_end_finished_skills();

			switch (state)
			{
			case StateBattle.Ready:
				_join_units();
				// The friend helper is called once the party reaches the boss block; if no cell is
				// free, alreadyCalledHelper stays false and the call is retried each Ready frame.
				if (active_x >= boss_interval && unitFriendHelper != null && !alreadyCalledHelper)
					alreadyCalledHelper = _call_helper(unitFriendHelper);
				_update_extern();
				// Ready lasts at least timeReady seconds and until no unit is Showing or Tagin.
				if (Time.timeSinceLevelLoad - timeState >= timeReady && !_any_showing())
					_set_state(StateBattle.Battle);
				break;
			case StateBattle.Moving:
				_on_moving();
				break;
			case StateBattle.Battle:
				_join_units();
				_update_extern();
				_run_actions();
				_check_battle();
				break;
			case StateBattle.Victory:
			case StateBattle.Fail:
				_on_complete();
				break;
			}
		}
		#endregion

		#region Build
		/// <summary>
		/// Places the selected party and the monsters of the current dungeon type.
		/// </summary>
		public void Build()
		{
			// Columns are computed from active_x, so it must be 0 before anything is placed.
			active_x = 0;
			// The leader skill array comes first because _build_helpers and _build_pvp_enemy write
			// into it.
			_build_leader_skill();
			_build_guild_buff();
			_build_party();
			_build_helpers();

			// PvP places only the enemy party: no monsters and no tutorial.
			if (Info.is_pvp)
			{
				_build_pvp_enemy();
				_calc_width();
				return;
			}

			tutoBattle = Info.isNewbee;
			if (tutoBattle)
			{
				// The tutorial boss block starts on the front column, so boss_interval becomes
				// active_x.
				_place_boss_block(JData.Dungeon.m_listTutoPatternList, active_x + 5);
				_calc_width();
				return;
			}

			switch (Info.m_eCurDunType)
			{
			case EDunType.eDunAdv:
				_build_dungeon(EDunType.eDunNormal, Info.m_sCurSelectedDunID, JData.Dungeon.GetDunLvInfo(Info.m_sCurSelectedDunID, Info.m_eCurSelectedDunDiff));
				break;
			case EDunType.eDunElite:
				_build_dungeon(EDunType.eDunNormal, Info.m_sCurSelectedEliteDunID, JData.Dungeon.GetDunLvInfo(Info.m_sCurSelectedEliteDunID, EDunLv.eDUN_ELITE));
				break;
			case EDunType.eDunDim:
				_build_dungeon(EDunType.eDunDim, Info.m_sCurSelectedWeeklyDunID, JData.Dungeon.GetDunLvInfo(Info.m_sCurSelectedWeeklyDunID, Info.m_eCurSelectedDunDiff));
				break;
			case EDunType.eDunTower:
				{
					JDictTowerDungeonInfo tower;
					if (JData.Dungeon.GetTowerDungeon(Info.m_sSelectTowerFloor, out tower))
						_set_rate(tower.m_fAtkRate, tower.m_fHPRate);
					_build_dungeon(EDunType.eDunTower, Info.m_sSelectTowerFloor, null);
				}
				break;
			case EDunType.eDunBoss:
				{
					JBossListInfo boss = Info.GetBossInList(Info.m_nCurSelectedBossUID);
					if (boss != null)
						m_unitBoss = _add_monster((short)boss.m_sMonsterID, 5, 0);
				}
				break;
			case EDunType.eDunGuildRaid:
			case EDunType.eDunWorldBoss:
				m_unitBoss = _add_monster(Info.sExternBossID, 5, 0);
				break;
			case EDunType.eDunChallenge:
				{
					JChallengeMonInfo mon = Info.m_jChallengeMonInfo;
					short[] ids = { mon.m_sMonID1, mon.m_sMonID2, mon.m_sMonID3, mon.m_sMonID4, mon.m_sMonID5 };
					byte[] poses = { mon.m_byMonPos1, mon.m_byMonPos2, mon.m_byMonPos3, mon.m_byMonPos4, mon.m_byMonPos5 };
					// Up to five slots; an ID of 0 or less is empty. Position byte p gives column
					// front + p / 3 and row 2 - p % 3; e.g. p 4 is column 6, row 1, and p 0 is
					// column 5, row 2.
					for (int i = 0; i < ids.Length; i++)
						if (ids[i] > 0)
							_add_monster(ids[i], active_x + 5 + poses[i] / 3, 2 - poses[i] % 3);
				}
				break;
			default:
				Debug.LogError("World: unknown dungeon type " + Info.m_eCurDunType);
				break;
			}
			// Width is computed only after every monster is placed.
			_calc_width();
		}

		void _set_rate(float fAtkRate, float fHPRate)
		{
			// e.g. a table rate of 0 leaves the multiplier at 1.
			atk_rate_diff = fAtkRate > 0f ? fAtkRate : 1f;
			hp_rate_diff = fHPRate > 0f ? fHPRate : 1f;
		}

		void _build_leader_skill()
		{
			// Raid units take slot 3 + the current helper's index, which reaches the helper count once all are used.
			m_arLeaderSkillAdjust = new AdjustLeaderSkill[4 + Info.m_listExternCollegeUnit.Count];
			JUnitInfo leader;
			// Slot 0 holds our party leader, slot 1 the chosen friend's leader skill, slot 2 the
			// PvP enemy's leader, and slots 3 and up the extern helpers.
			if (Info.UnitGetInfo(Info.GetLeaderUID(Info.m_byteSelectedParty), out leader) && leader != null)
				m_arLeaderSkillAdjust[0] = new AdjustLeaderSkill(JData.GetLeaderSkillInfo(leader.m_sLeaderSkillID));
			foreach (JCollegueInfo col in Info.m_listPVECollegueList)
			{
				// If the chosen friend appears twice in the list, the later entry wins.
				if (col.m_nAccountUID == Info._selectPVEFriendAccountUID)
					m_arLeaderSkillAdjust[1] = new AdjustLeaderSkill(JData.GetLeaderSkillInfo(col.m_sLeaderSkillID));
			}
		}

		void _build_guild_buff()
		{
			if (!Info.bJoinGuild || !Info.bGuildBuffEnable)
				return;
			string id = Info.jAccountInfo.m_jGuildInfo.m_strGuildBuffID;
			if (string.IsNullOrEmpty(id))
				return;
			JDictBuffEffectInfo effect = JData.GetEffectInfo(id);
			if (effect == null || effect.listEffectiveness.Count == 0)
				return;
			// Only the first effect of the guild buff is used.
			m_arGuildBuffAdjust = new AdjustGuildBuff(effect.listEffectiveness[0].m_nType, effect.listEffectiveness[0].m_fValue);
		}

		/// <summary>
		/// Party slot p (0-8, rows of three, column 2 in front) puts the unit on column p % 3 and
		/// row p / 3; a wide unit reaches left from its slot.
		/// </summary>
		void _build_party()
		{
			Dictionary<long, JUnitDequeInfo> deque;
			if (!Info.jAccountInfo.m_dictDequeUnit.TryGetValue(Info.m_byteSelectedParty, out deque))
				return;
			foreach (KeyValuePair<long, JUnitDequeInfo> kv in deque)
			{
				JUnitInfo ju;
				if (!Info.UnitGetInfo(kv.Key, out ju) || ju == null)
					continue;
				JDictUnitInfo du = JData.GetUnitInfo((short)ju.m_sUnitID);
				if (du == null)
					continue;
				// e.g. slot 5 is column 2, row 1; a unit 2 wide there gets pos[0] = active_x + 1
				// and covers columns 1 and 2.
				int p = kv.Value.m_byUnitPosition;
				_add_unit(ju, du, null, true, active_x + p % 3 - (du.fillWidth - 1), p / 3);
			}
		}

		/// <summary>
		/// A battle portrait (FrameCharSlot) per unit of the party, with its two skill buttons: they
		/// send "use_skill" and, once charged, are tutorial curtain targets ("skill1", "skill2").
		/// </summary>
		void _build_char_slots()
		{
			GameObject prefab = GUIContainer.single.GetGUI("FrameCharSlot");
			if (prefab == null)
				return;
			foreach (UnitBattle u in listFriendly)
			{
				// Helpers that join from outside get no portrait.
				if (u == null || u.joinFromExtern)
					continue;
				FrameCharSlot slot = GUIMgr.single.Create(prefab, u.gameObject).GetComponent<FrameCharSlot>();
				slot.uiActSkillBtn1 = Any.GetChild<FrameSkill>(slot.transform, "skill1");
				slot.uiActSkillBtn2 = Any.GetChild<FrameSkill>(slot.transform, "skill2");
				Info.pgBattle.AddSkillBtn(slot.uiActSkillBtn1.transform);
				Info.pgBattle.AddSkillBtn(slot.uiActSkillBtn2.transform);
			}
		}

		/// <summary>
		/// The friend helper (Info.m_jCollegeUnit) and the extern helpers of a guild raid or world
		/// boss (Info.m_listExternCollegeUnit) wait hidden until they are called in.
		/// </summary>
		void _build_helpers()
		{
			if (Info.m_eCurDunType == EDunType.eDunGuildRaid || Info.m_eCurDunType == EDunType.eDunWorldBoss)
			{
				for (int i = 0; i < Info.m_listExternCollegeUnit.Count; i++)
				{
					JCollegueUnitInfo col = Info.m_listExternCollegeUnit[i];
					UnitBattle ub = _add_helper(col);
					if (ub == null)
						continue;
					listExternUnit.Add(ub);
					// Slot 3 + i follows the list index even when an earlier helper was skipped,
					// so slots line up with m_listExternCollegeUnit.
					m_arLeaderSkillAdjust[3 + i] = new AdjustLeaderSkill(JData.GetLeaderSkillInfo(col.m_sLeaderSkillID));
				}
				return;
			}
			if (!Info.is_pvp && !Info.isNewbee && Info.m_jCollegeUnit != null)
				unitFriendHelper = _add_helper(Info.m_jCollegeUnit);
		}

		UnitBattle _add_helper(JCollegueUnitInfo col)
		{
			if (col == null || (short)col.m_sUnitID < 0)
				return null;
			JDictUnitInfo du = JData.GetUnitInfo((short)col.m_sUnitID);
			if (du == null)
				return null;
			// Added as friendly at column active_x, row 0; _call_helper moves it to a free cell
			// when it is called.
			UnitBattle ub = _add_unit(col, du, null, true, active_x, 0);
			ub.joinFromExtern = true;
			return ub;
		}

		/// <summary>
		/// Brings a hidden helper into the party's grid on a free cell, back column first.
		/// </summary>
		bool _call_helper(UnitBattle unit)
		{
			// A unit whose stateSkill is not set yet cannot be called, as in _join_units.
			if (unit == null || unit.stateSkill == null || !_alive(unit))
				return false;
			// Searches from the back column active_x forward and from row 0 down; the first cell
			// that fits the whole footprint wins.
			for (int col = 0; col < 3; col++)
			{
				// z + vertical <= 3 keeps a tall unit inside the three rows.
				for (int z = 0; z + unit.vertical <= 3; z++)
				{
					int x = active_x + col;
					// The footprint must end by the front party column; e.g. a unit 2 wide can
					// start only at active_x or active_x + 1.
					bool free = x + unit.horizon - 1 <= active_x + 2;
					for (int dx = 0; free && dx < unit.horizon; dx++)
						for (int dz = 0; free && dz < unit.vertical; dz++)
							if (GetUnitByPos(x + dx, z + dz) != null)
								free = false;
					if (!free)
						continue;
					unit.gameObject.SetActive(true);
					unit.SetPos(x, z);
					unit.transform.localPosition = unit.GetVecPos();
					setJoined.Add(unit);
					// Joining as Tagin holds the Ready state in _any_showing until the entrance
					// ends.
					unit.JoinBattle(UnitBattle.State.Tagin);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Guild raid / world boss: one extern helper fights at a time; every
		/// Info.timeToChangeExternHelperSec seconds, or when it dies, the next one tags in.
		/// </summary>
		void _update_extern()
		{
			// Rotation waits until every extern helper has its stateSkill.
			if (listExternUnit.Count == 0 || listExternUnit.Exists(u => u != null && u.stateSkill == null))
				return;
			// The first run, with timeNextExtern below 0, is always due; later a switch happens on
			// time or when the current helper is dead.
			bool due = timeNextExtern < 0f || Time.timeSinceLevelLoad >= timeNextExtern;
			if (!due && _alive(unitCurExternHelper))
				return;
			// After the first call, a switch tags out the current helper if alive and moves the
			// index on; the first call starts at index 0.
			if (timeNextExtern >= 0f)
			{
				if (_alive(unitCurExternHelper))
					unitCurExternHelper.TagOut();
				curExternUintIdx++;
			}
			timeNextExtern = Time.timeSinceLevelLoad + Info.timeToChangeExternHelperSec;
			UnitBattle next = null;
			// Dead or unready helpers are skipped; e.g. with three helpers and helper 1 dead, the
			// index goes from 1 to 2. Past the end, next stays null on every later run.
			for (; curExternUintIdx < listExternUnit.Count; curExternUintIdx++)
			{
				next = listExternUnit[curExternUintIdx];
				if (_alive(next) && next.stateSkill != null)
					break;
				next = null;
			}
			// With no free cell this round has no helper; the next switch moves past that one.
			if (next != null && !_call_helper(next))
				next = null;
			unitCurExternHelper = next;
			// The second argument is true when no helper came in.
			if (Info.pgBattle != null)
				Info.pgBattle.ChangeExternHelper(Info.timeToChangeExternHelperSec, next == null);
		}

		/// <summary>
		/// The PvP enemy's party, mirrored: its front column (slot % 3 == 2) faces ours.
		/// </summary>
		void _build_pvp_enemy()
		{
			if (Info.m_dicPVPEnemyUnitList == null)
				return;
			if (Info.m_jPVPEnemyLeaderUnit != null)
				m_arLeaderSkillAdjust[2] = new AdjustLeaderSkill(JData.GetLeaderSkillInfo(Info.m_jPVPEnemyLeaderUnit.m_sLeaderSkillID));
			foreach (JPVPUnitInfo ju in Info.m_dicPVPEnemyUnitList.Values)
			{
				JDictUnitInfo du = JData.GetUnitInfo((short)ju.m_sUnitID);
				if (du == null)
					continue;
				int p = ju.m_byUnitPosition;
				// Mirrored columns: slot 2 maps to the front column active_x + 5 and slot 0 to
				// active_x + 7. Adding fillWidth - 1 makes pos[0] the back column, so a unit 2
				// wide from slot 2 covers columns 5 and 6.
				_add_unit(ju, du, null, false, active_x + 5 + (2 - p % 3) + du.fillWidth - 1, p / 3);
			}
		}

		/// <summary>
		/// The monster blocks of a dungeon: one block per monster pattern of the dungeon (each
		/// picked at random among the patterns, cells filled with a monster of the cell's type from
		/// the dungeon's monster group), then the boss block.
		/// </summary>
		void _build_dungeon(EDunType eType, short sDunID, JDictDunLvInfo lvInfo)
		{
			if (lvInfo != null)
				_set_rate(lvInfo.m_fAtkRate, lvInfo.m_fHPRate);

			int nBlock = 0;
			if (eType == EDunType.eDunTower)
			{
				JDictTowerDungeonInfo tower;
				if (JData.Dungeon.GetTowerDungeon(sDunID, out tower))
					nBlock = tower.m_listMonPat.Count;
			}
			else
			{
				JDictDungeonInfo info;
				if (JData.Dungeon.GetDungeon(sDunID, out info))
					nBlock = info.m_listMonPat.Count;
			}

			List<short> group;
			// With no monster group, _pick_monster returns -1 for every cell, so the blocks stay
			// empty and each advances 3 columns.
			if (!JData.Monster.m_dictMonGroupList.TryGetValue(JData.Dungeon.GetMonsterGroupID(eType, sDunID), out group))
				group = new List<short>();

			int xStart = active_x + 5;
			for (int b = 0; b < nBlock; b++)
			{
				List<JDictMonRanPattern> pattern;
				// A roll of 0-999 picks the pattern; a failed lookup stops adding blocks.
				if (!JData.Dungeon.GetJacoPattern(eType, Random.Range(0, 1000), sDunID, out pattern))
					break;
				int len = 0;
				foreach (JDictMonRanPattern cell in pattern)
				{
					short monID = _pick_monster(group, cell.m_ePattType);
					if (monID < 0)
						continue;
					UnitBattle ub = _add_monster(monID, xStart + cell.x, cell.z);
					if (ub != null)
						len = Mathf.Max(len, cell.x + ub.horizon);
				}
				// A block is at least 3 columns, or as wide as its furthest cell; e.g. cells at x
				// 0 and at x 2 with a monster 2 wide give 4.
				xStart += Mathf.Max(3, len);
			}

			List<JDictMonBossPattern> boss;
			if (JData.Dungeon.GetBossPattern(eType, sDunID, out boss))
				_place_boss_block(boss, xStart);
		}

		void _place_boss_block(List<JDictMonBossPattern> boss, int xStart)
		{
			// Set even when there is no boss list.
			boss_interval = xStart - 5;
			if (boss == null)
				return;
			foreach (JDictMonBossPattern cell in boss)
			{
				UnitBattle ub = _add_monster(cell.m_sMonID, xStart + cell.x, cell.z);
				// The first boss cell's monster is the boss, unless a later cell holds a monster
				// ID not divisible by 10; the last such one wins.
				if (ub != null && (m_unitBoss == null || cell.m_sMonID % 10 > 0))
					m_unitBoss = ub;
			}
		}

		/// <summary>
		/// Monster type letters by pattern type: N(ormal), T(anker), S(pecial); a group without
		/// that type gives any of its monsters.
		/// </summary>
		short _pick_monster(List<short> group, EMonPattType type)
		{
			if (group.Count == 0)
				return -1;
			List<short> match = new List<short>();
			// The type is clamped to 0-2 to index "NTS"; the monster's letter is compared
			// upper-cased.
			char c = "NTS"[Mathf.Clamp((int)type, 0, 2)];
			foreach (short id in group)
			{
				JDictMonsterInfo mi = JData.GetMonster(id);
				if (mi != null && char.ToUpper(mi.m_cMonType) == c)
					match.Add(id);
			}
			List<short> from = match.Count > 0 ? match : group;
			return from[Random.Range(0, from.Count)];
		}

		/// <summary>
		/// xFront is the monster's front (leftmost) column; a monster's pos[0] is its back column.
		/// </summary>
		UnitBattle _add_monster(short sMonID, int xFront, int z)
		{
			JDictMonsterInfo mi = JData.GetMonster(sMonID);
			if (mi == null)
			{
				Debug.LogError("World: monster " + sMonID + " not found");
				return null;
			}
			// pos[0] is the back column: a monster 3 wide with its front at 5 gets pos[0] 7.
			return _add_unit(null, null, mi, false, xFront + mi.fillWidth - 1, z);
		}

		UnitBattle _add_unit(JUnitInfo ju, JDictUnitInfo du, JDictMonsterInfo dm, bool friendly, int x, int z)
		{
			// A unit table entry means a party or helper unit, whose resource name comes from
			// Info.GetResName; otherwise the monster's resource is used.
			string res = du != null ? Info.GetResName(ju.m_nUnitUID, du.m_strRes) : dm.m_strResource;
			GameObject go = UnitFactory.CreateBody(res, transform);
			UnitBattle ub = go.AddComponent<UnitBattle>();
			// Every buff slot starts at 0 so _add_buff can add to it.
			for (int i = 0; i < ub.buffVal.Length; i++)
				ub.buffVal[i] = new JFloat(0f);
			ub.infoUnit = ju;
			ub.infoDicUnit = du;
			ub.infoDicMonster = dm;
			ub.friendly = friendly;
			// UIDs count up per World and are never reused in this battle.
			ub.uid = nextUnitUID++;
			ub.horizon = du != null ? du.fillWidth : dm.fillWidth;
			ub.vertical = du != null ? du.fillVertical : dm.fillVertical;
			ub.SetPos(x, z);
			go.transform.localPosition = ub.GetVecPos();
			(friendly ? listFriendly : listOpponent).Add(ub);
			return ub;
		}

		void _calc_width()
		{
			// Covers at least the 8 active columns and reaches the back column of the furthest
			// monster.
			width = active_x + 8;
			foreach (UnitBattle u in listOpponent)
				width = Mathf.Max(width, u.pos[0] + 1);
		}
		#endregion

		#region Grid
		public static Vector3 POS(float x, float z)
		{
			// Columns are 1 world unit apart and rows 2.
			return new Vector3(x, 0f, z * 2f);
		}

		public static Vector3 POS(int[] pos)
		{
			return POS((float)pos[0], (float)pos[1]);
		}

		static bool _alive(UnitBattle u)
		{
			// Zombie counts as dead.
			return u != null && u.state != UnitBattle.State.Die && u.state != UnitBattle.State.Zombie;
		}

		static bool _covers(UnitBattle u, int x, int z)
		{
			// Friendly units reach right from pos[0] and opponents left; e.g. an opponent with
			// pos[0] 7 and horizon 2 covers columns 6 and 7.
			int xMin = u.friendly ? u.pos[0] : u.pos[0] - u.horizon + 1;
			return x >= xMin && x < xMin + u.horizon && z >= u.pos[1] && z < u.pos[1] + u.vertical;
		}

		public UnitBattle GetUnitByPos(int x, int z)
		{
			// Inactive units, such as monsters not yet advanced into, hold no cells; friendly
			// units are checked first.
			foreach (UnitBattle u in listFriendly)
				if (u != null && u.gameObject.activeSelf && _covers(u, x, z))
					return u;
			foreach (UnitBattle u in listOpponent)
				if (u != null && u.gameObject.activeSelf && _covers(u, x, z))
					return u;
			return null;
		}

		public UnitBattle GetUnitByUID(int uid)
		{
			foreach (UnitBattle u in listFriendly)
				if (u != null && u.uid == uid)
					return u;
			foreach (UnitBattle u in listOpponent)
				if (u != null && u.uid == uid)
					return u;
			return null;
		}

		public void GetActivePos(int idx, bool left, ref int x, ref int z)
		{
			// e.g. idx 4 is column 1, row 1: active_x + 1 on the left side and active_x + 6 on the
			// right.
			int col = idx / 3;
			z = idx % 3;
			x = left ? active_x + 2 - col : active_x + 5 + col;
		}

		public int GetActiveLocation(bool left, int x, int z)
		{
			int col = left ? active_x + 2 - x : x - (active_x + 5);
			// Inverse of GetActivePos, clamped so off-grid cells map to the nearest edge; e.g.
			// right side x = active_x + 9, z 1 gives column 4, clamped to 2, which is index 7.
			return Mathf.Clamp(col, 0, 2) * 3 + Mathf.Clamp(z, 0, 2);
		}

		public UnitBattle GetActiveUnit(int idx, bool left)
		{
			int x = 0, z = 0;
			GetActivePos(idx, left, ref x, ref z);
			UnitBattle u = GetUnitByPos(x, z);
			// A cell held by the other side counts as empty.
			if (u == null || u.friendly != left)
				return null;
			return u;
		}

		/// <summary>
		/// The first grid index, front column first, that holds a living unit of that side.
		/// </summary>
		public int FindSimpleTarget(bool left)
		{
			// Indices go front column first (0-2), so the nearest row of living units is found
			// first.
			for (int i = 0; i < JConstant.MAX_POS_SIZE; i++)
				if (_alive(GetActiveUnit(i, left)))
					return i;
			return -1;
		}

		/// <summary>
		/// A party unit moves after the unit right in front of it (its master).
		/// </summary>
		public UnitBattle GetMaster(UnitBattle unit)
		{
			if (!unit.friendly)
				return null;
			foreach (UnitBattle u in listFriendly)
			{
				if (u == unit || !_alive(u) || !u.gameObject.activeSelf)
					continue;
				// The master is the living active friend covering the cell just past this unit's
				// right edge on its top row.
				if (_covers(u, unit.pos[0] + unit.horizon, unit.pos[1]))
					return u;
			}
			return null;
		}

		public bool FindExternHelper(UnitBattle unit)
		{
			return listExternUnit.Contains(unit);
		}

		public UnitBattle FindCurExternHelper()
		{
			return unitCurExternHelper;
		}

		/// <summary>
		/// The time the last pending hit of a running attack lands on unit (0 when none).
		/// </summary>
		public float GetTimeToLastHitTar(UnitBattle unit)
		{
			float time = 0f;
			foreach (UnitBattle u in _all())
			{
				if (u == null || u.stateSkill == null)
					continue;
				foreach (StateSkill s in u.stateSkill)
				{
					if (s == null || !s.started || s.evt == null || s.evt.timeHitEnd < 0f)
						continue;
					// The latest hit end among all started attacks that list the unit.
					if (s.tarUnits.Contains(unit))
						time = Mathf.Max(time, s.timeStarted + s.evt.timeHitEnd);
				}
			}
			return time;
		}

		List<UnitBattle> _all()
		{
			// A new list, so the member lists can change while a caller walks it.
			List<UnitBattle> all = new List<UnitBattle>(listFriendly);
			all.AddRange(listOpponent);
			return all;
		}
		#endregion

		#region Units in and out
		public void RemoveUnit(UnitBattle unit)
		{
			// OutUnitInWorld drops queued actions, the join mark and list membership; only
			// RemoveUnit also destroys the object.
			OutUnitInWorld(unit);
			if (unit != null)
				Destroy(unit.gameObject);
		}

		public void OutUnitInWorld(UnitBattle unit)
		{
			CancelAction(unit);
			setJoined.Remove(unit);
			listFriendly.Remove(unit);
			listOpponent.Remove(unit);
		}

		void _clean_lists()
		{
			// Destroyed Unity objects compare equal to null, so units destroyed elsewhere leave
			// the lists here.
			listFriendly.RemoveAll(u => u == null);
			listOpponent.RemoveAll(u => u == null);
		}

		void _join_units()
		{
			foreach (UnitBattle u in _all())
			{
				// A unit joins once it is active and has its stateSkill; party units start
				// Waiting, opponents play their entrance (Showing).
				if (u == null || setJoined.Contains(u) || u.stateSkill == null || !u.gameObject.activeSelf)
					continue;
				setJoined.Add(u);
				u.JoinBattle(u.friendly ? UnitBattle.State.Waiting : UnitBattle.State.Showing);
			}
		}

		bool _any_showing()
		{
			foreach (UnitBattle u in _all())
				if (u != null && (u.state == UnitBattle.State.Showing || u.state == UnitBattle.State.Tagin))
					return true;
			return false;
		}
		#endregion

		#region Actions
		public void AddAction(UnitBattle unit, AniCat cat, int charged)
		{
			// Queued in arrival order; one unit may have several entries.
			listAction.Add(new Action { unit = unit, cat = cat });
		}

		public void CancelAction(UnitBattle unit)
		{
			for (int i = listAction.Count - 1; i >= 0; i--)
			{
				if (listAction[i].unit != unit)
					continue;
				// Clears the skill's reserved flag along with the entry.
				_unreserve(listAction[i]);
				listAction.RemoveAt(i);
			}
		}

		public void CancelAction(UnitBattle unit, AniEvent evt)
		{
			for (int i = listAction.Count - 1; i >= 0; i--)
			{
				Action a = listAction[i];
				// Removes only this unit's actions whose category maps to evt.
				if (a.unit != unit || a.unit.GetEvent(a.cat) != evt)
					continue;
				_unreserve(a);
				listAction.RemoveAt(i);
			}
		}

		static void _unreserve(Action a)
		{
			if (a.unit == null)
				return;
			StateSkill s = a.unit.GetStateSkill(a.cat);
			if (s != null)
				s.reserved = false;
		}

		/// <summary>
		/// Starts queued attacks, in queue order, of units that stand waiting.
		/// </summary>
		void _run_actions()
		{
			// A unit starts at most one attack per frame; its later actions stay queued.
			HashSet<UnitBattle> busy = new HashSet<UnitBattle>();
			for (int i = 0; i < listAction.Count; i++)
			{
				Action a = listAction[i];
				if (!_alive(a.unit) || !a.unit.gameObject.activeSelf)
				{
					_unreserve(a);
					listAction.RemoveAt(i--);
					continue;
				}
				// Outside Battle, or while the unit is not Waiting, the action stays queued.
				if (state != StateBattle.Battle || a.unit.state != UnitBattle.State.Waiting || busy.Contains(a.unit))
					continue;
				busy.Add(a.unit);
				// i-- after RemoveAt keeps the loop from skipping the next entry.
				listAction.RemoveAt(i--);
				a.unit.StartCoroutine(a.unit.StartAttack(a.cat));
			}
		}

		/// <summary>
		/// An attack is over once its unit has left the Attack state (animation ended, hit, or
		/// died); its skill then starts cooling again.
		/// </summary>
		void _end_finished_skills()
		{
			foreach (UnitBattle u in _all())
			{
				if (u == null || u.stateSkill == null)
					continue;
				// Every started skill of a unit no longer in Attack is ended.
				foreach (StateSkill s in u.stateSkill)
					if (s != null && s.started && u.state != UnitBattle.State.Attack)
						s.End();
			}
		}

		public void StartTargeting(bool left, StateSkill skill, int target)
		{
			targetManual = target;
			// targetManual is always stored; the Targeting state is entered only when
			// pushTargeting is set, auto skill is off and the skill's unit is friendly.
			if (!pushTargeting || Info.autoSkill || skill == null || !skill.unit.friendly)
				return;
			stateBeforeTargeting = state;
			// Update has no case for Targeting, so attacks and checks wait for EndTargeting.
			state = StateBattle.Targeting;
		}

		public void EndTargeting()
		{
			pushTargeting = false;
			if (state == StateBattle.Targeting)
				state = stateBeforeTargeting;
		}
		#endregion

		#region Battle flow
		void _set_state(StateBattle to)
		{
			state = to;
			// Ready, Moving and the result delay all measure from this time.
			timeState = Time.timeSinceLevelLoad;
		}

		int _count_alive(List<UnitBattle> list, bool activeOnly)
		{
			int n = 0;
			// Extern helpers are not counted, so the fight is lost when the party falls even while
			// a helper lives; activeOnly counts only units on the grid.
			foreach (UnitBattle u in list)
				if (_alive(u) && (!activeOnly || u.gameObject.activeSelf) && !FindExternHelper(u))
					n++;
			return n;
		}

		void _check_battle()
		{
			// The boss time limit is m_sBossKillLimitTime minutes from level load; e.g. 5 gives
			// 300 s.
			if (Info.m_eCurDunType == EDunType.eDunBoss && !Info.is_pvp && !tutoBattle
			    && Time.timeSinceLevelLoad > (float)JData.Statics.m_sBossKillLimitTime * 60f)
			{
				_finish(false);
				return;
			}
			if (_count_alive(listFriendly, true) == 0)
			{
				_finish(false);
				return;
			}
			// Visible monsters are still alive, so the fight goes on.
			if (_count_alive(listOpponent, true) > 0)
				return;
			// No monster alive anywhere is a win; living but inactive monsters mean advancing to
			// them.
			if (_count_alive(listOpponent, false) == 0)
			{
				_finish(true);
				return;
			}
			_advance();
		}

		/// <summary>
		/// Moves the grid on so that the nearest monster left stands on the front column, shows
		/// the monsters that come into the grid and sends the party after them.
		/// </summary>
		void _advance()
		{
			// Front column of the nearest living monster; e.g. pos[0] 12 with width 2 gives 11,
			// which with active_x 3 is a delta of 3.
			int xFront = int.MaxValue;
			foreach (UnitBattle u in listOpponent)
				if (_alive(u))
					xFront = Mathf.Min(xFront, u.pos[0] - u.horizon + 1);
			int delta = xFront - (active_x + 5);
			// A delta of 0 or less moves nothing, and the check repeats next frame.
			if (delta <= 0)
				return;

			// Queued attacks are dropped, since every grid position shifts.
			foreach (Action a in listAction)
				_unreserve(a);
			listAction.Clear();
			active_x += delta;
			// Monsters whose front falls within active_x + 7 are switched on.
			foreach (UnitBattle u in listOpponent)
				if (_alive(u) && u.pos[0] - u.horizon + 1 <= active_x + 7)
					u.gameObject.SetActive(true);
			_set_state(StateBattle.Moving);
			foreach (UnitBattle u in listFriendly)
			{
				if (!_alive(u))
					continue;
				// Only grid positions move here; transforms follow during Moving or are snapped in
				// _on_moving.
				u.SetPos(u.pos[0] + delta, u.pos[1]);
				// Units standing Waiting get RemoveBattle before the move.
				if (u.state == UnitBattle.State.Waiting)
					u.RemoveBattle();
			}
		}

		void _on_moving()
		{
			bool arrived = true;
			foreach (UnitBattle u in listFriendly)
				if (_alive(u) && u.gameObject.activeSelf && u.state != UnitBattle.State.Arrived)
					arrived = false;
			// Waits until every active living party unit has Arrived, or until timeMoveLimit has
			// passed.
			if (!arrived && Time.timeSinceLevelLoad - timeState < timeMoveLimit)
				return;
			foreach (UnitBattle u in listFriendly)
			{
				if (!_alive(u))
					continue;
				// Snapping puts late units on their new cells.
				u.transform.localPosition = u.GetVecPos();
				if (u.state == UnitBattle.State.Moving)
					u.state = UnitBattle.State.Arrived;
			}
			_set_state(StateBattle.Ready);
		}

		/// <summary>
		/// Ends the fight locally. The boss of a boss dungeon reports its damage first; the reply
		/// calls CompleteBattle.
		/// </summary>
		void _finish(bool win)
		{
			if (appreciate_complete)
				return;
			if (Info.m_eCurDunType == EDunType.eDunBoss && !Info.is_pvp && !tutoBattle)
			{
				// In a boss dungeon only the damage report goes out here; CompleteBattle is not
				// called from this path.
				appreciate_complete = true;
				m_timeFinish = Time.timeSinceLevelLoad;
				// A win or a wiped party reports a finish; a living party that lost reports a
				// time-out.
				JNetSys.JNetClient.Obj.BossDamageUpdate_REQ(Info.m_nCurSelectedBossUID, fBossDmg,
					win || _count_alive(listFriendly, true) == 0 ? EBossPlay.eBP_FINISH : EBossPlay.eBP_TIME_OUT);
				return;
			}
			CompleteBattle(win);
		}

		/// <summary>
		/// bWin false is a lost (or given up) battle. Sends the finish request of the dungeon type;
		/// its reply opens the (hidden) result popup as resultPage, shown after the victory pose.
		/// </summary>
		public void CompleteBattle(bool bWin)
		{
			// A second call, local or from a reply, does nothing.
			if (completed)
				return;
			completed = true;
			// Keeps the finish time already set by a boss report.
			if (!appreciate_complete)
				m_timeFinish = Time.timeSinceLevelLoad;
			appreciate_complete = true;
			foreach (Action a in listAction)
				_unreserve(a);
			listAction.Clear();
			if (state == StateBattle.Targeting)
				EndTargeting();
			// _on_complete handles Victory and Fail in Update.
			_set_state(bWin ? StateBattle.Victory : StateBattle.Fail);
			if (bWin)
				foreach (UnitBattle u in listFriendly)
					if (_alive(u))
						u.PlayAnimation(AniCat.Victory);
			if (Info.pgBattle != null)
				Info.pgBattle.CompleteBattle();
			_send_finish(bWin);
		}

		void _send_finish(bool bWin)
		{
			JNetSys.JNetClient net = JNetSys.JNetClient.Obj;
			if (Info.is_pvp)
			{
				net.PVPFinish_REQ(bWin);
				return;
			}
			if (tutoBattle)
			{
				Info.TutoBattleDone();
				if (Info.pgBattle != null)
					Info.pgBattle.TutoBattleFinish();
				return;
			}
			switch (Info.m_eCurDunType)
			{
			case EDunType.eDunAdv:
				net.PVEFinish_REQ(Info.m_sCurSelectedDunID, bWin, (byte)Info.m_eCurSelectedDunDiff, false);
				break;
			case EDunType.eDunElite:
				net.PVEFinish_REQ(Info.m_sCurSelectedEliteDunID, bWin, (byte)EDunLv.eDUN_ELITE, false);
				break;
			case EDunType.eDunDim:
				net.DIMFinish_REQ(Info.m_sCurSelectedWeeklyDunID, bWin, (byte)Info.m_eCurSelectedDunDiff);
				break;
			case EDunType.eDunTower:
				net.TowerFinish_REQ(bWin, Info.m_sSelectTowerFloor);
				break;
			case EDunType.eDunGuildRaid:
				net.GuildRaidFinish_REQ(fBossDmg);
				break;
			case EDunType.eDunWorldBoss:
				net.WorldBossFinish_REQ(fBossDmg);
				break;
			case EDunType.eDunChallenge:
				// Challenge HP and charges are stored before the request that carries them.
				_save_challenge();
				net.DunChallengeFinish_REQ(Info.m_dictChallengeUnitInfo, Info.m_jChallengeMonInfo.m_sDunID, Info.m_jChallengeMonInfo);
				break;
			}
		}

		/// <summary>
		/// Challenge mode carries HP and skill charges to the next fight: the party's records
		/// (Info.m_dictChallengeUnitInfo) and the monsters' current HP (0 for a dead monster).
		/// </summary>
		void _save_challenge()
		{
			foreach (UnitBattle u in listFriendly)
			{
				if (u == null || u.infoUnit == null || u.joinFromExtern)
					continue;
				JChallengeUnitInfo info;
				if (!Info.m_dictChallengeUnitInfo.TryGetValue(u.infoUnit.m_nUnitUID, out info))
				{
					info = new JChallengeUnitInfo();
					info.m_nUnitUID = u.infoUnit.m_nUnitUID;
					Info.m_dictChallengeUnitInfo.Add(info.m_nUnitUID, info);
				}
				// HP is truncated and floored at 0.
				info.m_nCurHP = Mathf.Max(0, (int)(float)u.hp);
				if (u.stateSkill != null && u.stateSkill.Length > 2)
				{
					// Stores the charges of skill slots 1 and 2; slot 0 is not stored.
					info.m_bySkillCharge1 = (byte)(int)u.stateSkill[1].charged;
					info.m_bySkillCharge2 = (byte)(int)u.stateSkill[2].charged;
				}
			}
			JChallengeMonInfo mon = Info.m_jChallengeMonInfo;
			mon.m_nMonCurHP1 = _mon_hp(mon.m_sMonID1);
			mon.m_nMonCurHP2 = _mon_hp(mon.m_sMonID2);
			mon.m_nMonCurHP3 = _mon_hp(mon.m_sMonID3);
			mon.m_nMonCurHP4 = _mon_hp(mon.m_sMonID4);
			mon.m_nMonCurHP5 = _mon_hp(mon.m_sMonID5);
		}

		int _mon_hp(short sMonID)
		{
			// A living monster reports at least 1 HP, so it is not read as dead; the first match
			// by ID is used, so monsters sharing an ID report the same HP.
			foreach (UnitBattle u in listOpponent)
				if (_alive(u) && u.infoDicMonster != null && u.infoDicMonster.m_sMonID == sMonID)
					return Mathf.Max(1, (int)(float)u.hp);
			return 0;
		}

		void _on_complete()
		{
			// The result waits timeShowResult seconds (2.5) after Victory or Fail.
			if (Time.timeSinceLevelLoad - timeState < timeShowResult)
				return;
			if (tutoBattle)
			{
				_set_state(StateBattle.WaittingResult);
				Info.pgBattle.PVEClearTuto();
				return;
			}
			// Waits until resultPage is set; after WaittingResult this runs no more.
			if (resultPage == null)
				return;
			resultPage.gameObject.SetActive(true);
			_set_state(StateBattle.WaittingResult);
		}

		public void BoostBattle(bool bOn)
		{
			Info.saved_BattleBoost = bOn;
			// Boost doubles the world's time scale.
			Info.timeScaleWorld = bOn ? 2f : 1f;
			Time.timeScale = Info.timeScaleWorld;
		}
		#endregion

		#region Buffs
		/// <summary>
		/// Adds a lasting buff of Stat.eBuff type to the unit and returns its id.
		/// </summary>
		public int AdjustBuff(UnitBattle unit, int nType, float fValue)
		{
			return _add_buff(unit, nType, fValue, float.MaxValue);
		}

		int _add_buff(UnitBattle unit, int nType, float fValue, float timeEnd)
		{
			if (unit == null || nType < 0 || nType >= unit.buffVal.Length)
				return -1;
			// Buffs of one type stack by adding.
			unit.buffVal[nType] = unit.buffVal[nType] + fValue;
			listBuff.Add(new Buff { unit = unit, type = nType, value = fValue, timeEnd = timeEnd });
			return nextBuffUID++;
		}

		void _remove_buff(Buff b)
		{
			if (b.unit != null)
				b.unit.buffVal[b.type] = b.unit.buffVal[b.type] - b.value;
			listBuff.Remove(b);
		}

		void _update_buff()
		{
			float now = Time.timeSinceLevelLoad;
			// Entries end on time or when their unit is destroyed; ToArray is needed because
			// _remove_buff edits listBuff.
			foreach (Buff b in listBuff.ToArray())
				if (b.unit == null || b.timeEnd <= now)
					_remove_buff(b);
		}

		/// <summary>
		/// Applies a buff of the buff table for its time (plus DurationUP entries); DeBuffReturn
		/// takes the timed debuffs off the unit. HPG is a rate of max HP per second; an HP buff
		/// without time changes HP at once.
		/// </summary>
		public void ApplyBuffEffect(UnitBattle unit, JDictBuffEffectInfo effect)
		{
			if (unit == null || effect == null || !_alive(unit))
				return;
			// e.g. 5 s base plus DurationUP 2 gives 7 s for every other entry of this effect.
			float length = effect.m_fTimeLength;
			foreach (JDictEffective e in effect.listEffectiveness)
				if (e.m_nType == (int)Stat.eBuff.DurationUP)
					length += e.m_fValue;
			foreach (JDictEffective e in effect.listEffectiveness)
			{
				if (e.m_nType == (int)Stat.eBuff.DurationUP)
					continue;
				if (e.m_nType == (int)Stat.eBuff.DeBuffReturn)
				{
					// Removes only the unit's negative timed buffs; lasting ones from AdjustBuff
					// stay.
					foreach (Buff b in listBuff.ToArray())
						if (b.unit == unit && b.value < 0f && b.timeEnd != float.MaxValue)
							_remove_buff(b);
					continue;
				}
				float value = e.m_fValue;
				// e.g. HPG 0.05 on 2000 max HP gives 100.
				if (e.m_nType == (int)Stat.eBuff.HPG)
					value *= (float)unit.hpMax;
				// With no duration, only HPG and HPX act, as an instant HP change with a label;
				// other types are dropped.
				if (length > 0f)
					_add_buff(unit, e.m_nType, value, Time.timeSinceLevelLoad + length);
				else if (e.m_nType == (int)Stat.eBuff.HPG || e.m_nType == (int)Stat.eBuff.HPX)
				{
					unit.ChangeHP(value);
					_show_label(unit, (int)value, false);
				}
			}
		}
		#endregion

		#region Splits
		public void PushSplit(UnitBattle unit, SpcSplit spc, float timeStart, float timeEnd, StateSkill skill)
		{
			// The skill argument is not stored.
			listSplit.Add(new Split { unit = unit, spc = spc, timeStart = timeStart, timeEnd = timeEnd });
		}

		/// <summary>
		/// Shows the battle page's "SplitMsg" child of each split kind while a split of it runs.
		/// </summary>
		void _update_split()
		{
			float now = Time.timeSinceLevelLoad;
			// Expired splits and those of destroyed units are dropped.
			listSplit.RemoveAll(s => s.timeEnd < now || s.unit == null);
			if (Info.pgBattle == null || Info.pgBattle.transform.parent == null)
				return;
			Transform trSplit = Info.pgBattle.transform.parent.FindChild("SplitMsg");
			if (trSplit == null)
				return;
			// Child i of SplitMsg is kind i (0 Atk, 1 Buff); extra children are ignored.
			for (int i = 0; i < trSplit.childCount && i <= (int)SpcSplit.Buff; i++)
			{
				// A split shows only once its start time has passed.
				bool on = listSplit.Exists(s => (int)s.spc == i && s.timeStart <= now);
				GameObject go = trSplit.GetChild(i).gameObject;
				if (go.activeSelf != on)
					go.SetActive(on);
			}
		}
		#endregion

		#region Animation events
		static float _buff(UnitBattle u, EUnitBuffType type)
		{
			JFloat v = u.buffVal[(int)type];
			// An unset slot reads as 0.
			return v == null ? 0f : (float)v;
		}

		static UnitBattle _caster(Transform transUnit)
		{
			if (single == null || transUnit == null)
				return null;
			return transUnit.GetComponent<UnitBattle>();
		}

		/// <summary>
		/// The targets of a hit or buff key: values[0] picks one target of the skill's pattern
		/// (-1 all); a skill with a single pattern cell hits every unit it found.
		/// </summary>
		static List<int> _targets(StateSkill skill, EventKey key)
		{
			List<int> list = new List<int>();
			// values[0] picks the target index; missing or negative means all targets.
			int t = key.values != null && key.values.Length > 0 ? (int)key.values[0] : -1;
			// e.g. values[0] 1 with a 3-cell pattern hits only target 1; a pattern with one cell
			// or none hits every found target.
			bool all = t < 0 || skill.evt == null || skill.evt.listTarget.Count <= 1;
			for (int i = 0; i < skill.tarUnits.Count; i++)
				if (all || i == t)
					list.Add(i);
			return list;
		}

		static void EvtHitTarget(Transform transUnit, EventKey key)
		{
			UnitBattle atker = _caster(transUnit);
			if (atker == null)
				return;
			StateSkill skill = atker.GetStateSkill(key.ani);
			if (skill == null || !skill.started)
				return;
			// values[1] scales this hit and defaults to 1.
			float rate = key.values != null && key.values.Length > 1 ? key.values[1] : 1f;
			foreach (int i in _targets(skill, key))
			{
				UnitBattle tar = skill.tarUnits[i];
				if (!_alive(tar) || !tar.gameObject.activeSelf || !key.PassFilter(tar))
					continue;
				// The stored hit position is used if present, else the target's grid position.
				Vector3 posHit = i < skill.tarPoses.Count ? skill.tarPoses[i] : tar.GetVecPos();
				// Skills aimed at allies heal instead of damaging.
				if (skill.evt == null || skill.evt.opponent)
					single.Damage(atker, tar, skill, rate, posHit);
				else
					single.Heal(atker, tar, skill, rate);
			}
		}

		/// <summary>
		/// Damage = attack (with attack buffs) x skill power x charge bonus x hit rate x attribute
		/// bonus x critical power, then the target's damage buffs; an avoided hit shows "Miss".
		/// </summary>
		public float Damage(UnitBattle atker, UnitBattle tar, StateSkill skill, float rate, Vector3 posHit)
		{
			if (tar.IsAvoid())
			{
				_show_label(tar, 0, false);
				return 0f;
			}
			// A missing skill or skill info counts as power 1, and normal attacks add the
			// eNOR_RATE buff.
			float power = (skill == null || skill.info == null) ? 1f : (float)skill.info.m_fAtkPower;
			if (skill == null || skill.atkNor)
				power *= 1f + _buff(atker, EUnitBuffType.eNOR_RATE);
			float atk = (float)atker.atk * (1f + _buff(atker, EUnitBuffType.eATK_RATE)) + _buff(atker, EUnitBuffType.eATK_X);
			float cri = atker.GetCriticalPower();
			// e.g. atk 100 with ATK_RATE 0.2 and ATK_X 10 gives 130; times power 1.5, charge 1,
			// rate 1, attribute 1.2 and critical 1 gives 234.
			float dmg = atk * power * (skill == null ? 1f : skill.ChargeRate()) * rate * atker.GetAttrBonus(tar) * cri;
			// e.g. target DMG_RATE -0.5 turns 234 into 117; the result is never below 1.
			dmg = dmg * (1f + _buff(tar, EUnitBuffType.eDMG_RATE)) + _buff(tar, EUnitBuffType.eDMG_X);
			dmg = Mathf.Max(1f, dmg);

			atker.totalDmg = atker.totalDmg + dmg;
			tar.ChangeHP(-dmg);
			tar.Hit(atker.transform, posHit);
			// Reflect costs the attacker that share of the damage, and absorb heals it by its own
			// share.
			float reflect = _buff(tar, EUnitBuffType.eREFLECT);
			if (reflect > 0f)
				atker.ChangeHP(-dmg * reflect);
			float absorb = _buff(atker, EUnitBuffType.eABSORB);
			if (absorb > 0f)
				atker.ChangeHP(dmg * absorb);
			// Shown as a negative number, in the critical style when the critical power is above
			// 1.
			_show_label(tar, -Mathf.Max(1, (int)dmg), cri > 1f);
			return dmg;
		}

		public float Heal(UnitBattle atker, UnitBattle tar, StateSkill skill, float rate)
		{
			// The absolute power is used, so a negative power still heals.
			float power = (skill == null || skill.info == null) ? 1f : Mathf.Abs((float)skill.info.m_fAtkPower);
			float heal = (float)atker.atk * power * (skill == null ? 1f : skill.ChargeRate()) * rate;
			tar.ChangeHP(heal);
			_show_label(tar, Mathf.Max(1, (int)heal), false);
			return heal;
		}

		static void _show_label(UnitBattle tar, int value, bool critical)
		{
			if (GUIMgr.single == null || GUIContainer.single == null)
				return;
			GameObject go = GUIMgr.single.Create(GUIContainer.single.GetGUI(critical ? "damagelabelcritical" : "damagelabel"), tar.gameObject);
			if (!go)
				return;
			go.GetComponent<FrameDmgLabel>().Play(value);
			// The label is destroyed after timeLabel seconds.
			Destroy(go, timeLabel);
		}

		static void EvtBuffTarget(Transform transUnit, EventKey key)
		{
			UnitBattle caster = _caster(transUnit);
			if (caster == null)
				return;
			StateSkill skill = caster.GetStateSkill(key.ani);
			if (skill == null || !skill.started || key.cmds == null || key.cmds.Length == 0)
				return;
			string id = key.cmds[0];
			// "use_dict" takes the buff ID from the skill's table entry.
			if (id == "use_dict" && skill.info != null)
				id = skill.info.m_strBuffID;
			JDictBuffEffectInfo effect = JData.GetEffectInfo(id);
			if (effect == null)
				return;
			// values[0] of -2, or feedback auto-targeting, applies the buff to the caster only.
			bool me = (key.values != null && key.values.Length > 0 && key.values[0] == -2f)
				|| (skill.evt != null && skill.evt.auto_target == Stat.AutoTargeting.FeedBack);
			if (me)
			{
				single.ApplyBuffEffect(caster, effect);
				return;
			}
			foreach (int i in _targets(skill, key))
				if (skill.tarUnits[i] != null && key.PassFilter(skill.tarUnits[i]))
					single.ApplyBuffEffect(skill.tarUnits[i], effect);
		}

		static void EvtMakeEff(Transform transUnit, EventKey key)
		{
			if (transUnit == null || key.cmds == null || key.cmds.Length == 0)
				return;
			EffectSys.EffManager.single.AddUnitEff(key.cmds[0], transUnit);
		}

		/// <summary>
		/// cmds[0] "back" dashes back to the unit's place in values[0] seconds; otherwise it dashes
		/// toward its target, stopping values[1] short of it.
		/// </summary>
		static void EvtDash(Transform transUnit, EventKey key)
		{
			UnitBattle unit = _caster(transUnit);
			if (unit == null || key.values == null || key.values.Length == 0)
				return;
			// "back" uses values[0] as the return time; any other dash uses values[1] as the stop
			// distance, defaulting to 1.
			if (key.cmds != null && key.cmds.Length > 0 && key.cmds[0] == "back")
				unit.BackDash(key.values[0]);
			else
				unit.Dash(key.values[0], key.values.Length > 1 ? key.values[1] : 1f, key.alg);
		}

		static void EvtSound(Transform transUnit, EventKey key)
		{
			// An event with no command plays nothing.
			if (key.cmds != null && key.cmds.Length > 0)
				SoundContainer.single.Play(key.cmds[0]);
		}
		#endregion
	}
}
