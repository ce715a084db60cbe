/*
 * Drives one combatant on the battle grid, friendly or opponent, as a Unity component. Start fills
 * animation and event names and one StateSkill per skill from unit or monster dictionary data,
 * computes stats, and hides units that are off screen or are helpers. Update runs a state machine
 * over State (waiting, moving, attacking, fading in or out, dying), applies per-frame buff HP
 * changes and cooldown shifts, and raises an extern boss's attack on a timer. Waiting units queue
 * skills through world.AddAction; the StartAttack coroutine picks a target cell and fills the
 * skill's target lists, and EndAttack returns the unit to waiting. Every HP change goes through
 * ChangeHP, which credits boss damage to world.fBossDmg and moves the unit through Zombie to Die,
 * after which _on_die dissolves it and asks the World to remove it.
 */
using UnityEngine;
using ContainerSys;
using EventSys;
using WorldSys;
using System.Collections;
using System.Collections.Generic;
using DictSys;
using UtilSys;
using static JData;
using JClass;
using JDict;
using EffectSys;

namespace UnitSys
{
	public class UnitBattle : UnitBuilder
	{
		/// <summary>
		/// Cached by the world property below. When no GameObject named "World" exists, the
		/// property returns null and does not cache, so the lookup runs again on the next access.
		/// </summary>
		private World mWorld;
		private World world { get{ 
				if (mWorld == null) { 
					var goWorld = GameObject.Find("World");
					if (goWorld == null)
						return null;
					
					mWorld = goWorld.GetComponent<World>();
				}
				return mWorld;
			}
		}
		
		/// <summary>
		/// Max also serves StartAttack as a "no previous state" marker.
		/// </summary>
		public enum State
		{
			Showing = 0,
			Waiting,
			Arrived,
			Moving,
			Targeting,
			Attack,
			Tagin,
			Tagout,
			Zombie,
			Die,
			Max,
		}
		public static JFloat bonusCharge = new JFloat(0.4f);
		public State state = State.Waiting;
		/// <summary>
		/// Level time when the current fade began; _on_fade measures a one-second fade from it.
		/// </summary>
		float timeToFade;
		
		/// <summary>
		/// Update compares this with 0 to decide whether the E key spawns the hit effect.
		/// </summary>
		public int uid = -1;
		public bool friendly;
		public bool joinFromExtern;
		public JFloat totalDmg = new JFloat(0f);
		
		public JFloat atk = new JFloat(10f);
		public JFloat hp = new JFloat(1f);
		public JFloat hpMax = new JFloat(10f);
		public JFloat rateNorCool = new JFloat(1f);
		public JFloat criProb = new JFloat(0f);
		public JFloat criPwr = new JFloat(1f);
		
		/// <summary>
		/// Grid cell: pos[0] is the x column and pos[1] the z row. Start derives renderQueue from
		/// pos[1], so row 0 gets 2002 and row 2 gets 2000.
		/// </summary>
		public int[] pos = new int[2];
		
		/// <summary>
		/// Indexed by AniCat offset from Nor. For player units, index 0 is the normal attack and
		/// indexes 1 and 2 are its two skills. For monsters there is one entry per listed skill.
		/// </summary>
		public StateSkill[] stateSkill;
		
		public float timeToMove;
		Vector3 dirMoveTarget = Vector3.right;
		Vector3 posMoveTarget = Vector3.zero;
		/// <summary>
		/// Signed distance left along dirMoveTarget, recomputed each frame by _on_moving; zero or
		/// less means the target has been reached or passed.
		/// </summary>
		float distMoveTarget;
		float timeStartDash;
		/// <summary>
		/// Zero means no dash is running; Dash reads this to choose the start point and _on_dash
		/// skips when it is zero.
		/// </summary>
		float timeLengthDash;
		Vector3 posStartDash = Vector3.one;
		Vector3 posEndDash = Vector3.one;
		Alg algDash;
		/// <summary>
		/// Set by TagOut and consumed in _on_waitting, so a tag-out only starts from the Waiting
		/// state.
		/// </summary>
		bool mustTagOut;
		
		/// <summary>
		/// When true, damage taken also adds to world.fBossDmg while still lowering hp.
		/// </summary>
		bool reportBossHP;
		/// <summary>
		/// When true, damage is only credited to world.fBossDmg and never lowers hp, so the unit
		/// cannot die from damage.
		/// </summary>
		bool reportExternBossHP;
		
		/// <summary>
		/// Seconds between attack increases for an extern boss; timeToExternBossAtkUp holds the
		/// level time of the last increase.
		/// </summary>
		short sExternBossAtkUpTimeSection;
		float fExternBossAtkUpRate;
		JFloat timeToExternBossAtkUp = new JFloat( 0f );
		/// <summary>
		/// Set in Start before SetUnitStat so the stored challenge-dungeon HP is applied when stats
		/// are built.
		/// </summary>
		bool changeChallengeHP;
		

		/// <summary>
		/// Buff values indexed by EUnitBuffType, read by the crit, avoid, HP-change and cooldown
		/// logic below.
		/// </summary>
		public JFloat[] buffVal = new JFloat[15];
		/// <summary>
		/// Per-second HP changes that _on_buff adds on top of the buff terms; nothing in this class
		/// resets them.
		/// </summary>
		public JFloat rcvHPG_Infinite = new JFloat(0f);
		public JFloat rcvHPX_Infinite = new JFloat(0f);
		/// <summary>
		/// Local-space point the unit faces while waiting or attacking. SetPos and StartAttack set
		/// it; _set_auto_rotation and Dash read it.
		/// </summary>
		public Vector3 tarLook = Vector3.zero;
		
		protected override void Start() {
			// Lower rows get a higher queue, so units draw in row order.
			renderQueue = 2002 - pos[1];
			// Random first delay staggers the regen labels of different units, so they do not all
			// pop at the same moment.
			timeToShowHPUI_Extra = UnityEngine.Random.Range(1.0f, 10.0f);
			base.Start();
			float fScaleFactor = 1.0f;
			if (infoDicMonster != null)
			{
				fScaleFactor = infoDicMonster.m_fScale;
			}
			// Negative x scale mirrors opponents to face the other way. Rotation code later
			// negates directions for them to match.
			transform.localScale = new Vector3(friendly?fScaleFactor: -fScaleFactor, fScaleFactor, fScaleFactor);
			
			// With neither dictionary entry, Start returns here, leaving animations, stats and
			// skills unset.
			if (infoDicUnit == null && infoDicMonster == null)
				return;
			
			List<JDictSkillInfo> listSkillInfo = new List<JDictSkillInfo>();
			if (infoDicUnit != null)
			{
				ani_names[(int)AniCat.Die] = infoDicUnit.m_strResInitial + "sick";
				ani_names[(int)AniCat.Stop] = infoDicUnit.m_strResInitial + "stop";
				ani_names[(int)AniCat.Pain] = infoDicUnit.m_strResInitial + "pain";
				ani_names[(int)AniCat.Run] = infoDicUnit.m_strResInitial + "run";
				ani_names[(int)AniCat.Nor] = infoDicUnit.m_strAtkNorAni;
				evt_names[(int)AniCat.Nor] = infoDicUnit.m_strAtkNorEvent;
				// Slot 0 stays null so skill indexes line up with AniCat.Nor + i. The normal
				// attack's StateSkill gets null info, and pass_ai lets null info always pass.
				listSkillInfo.Add(null);
				listSkillInfo.Add(DictUnity.single.InfoSkill.GetSkillInfo(infoDicUnit.m_strSkillID1));
				listSkillInfo.Add(DictUnity.single.InfoSkill.GetSkillInfo(infoDicUnit.m_strSkillID2));
				ani_names[(int)AniCat.Skill1] = listSkillInfo[1].m_strAniName;
				evt_names[(int)AniCat.Skill1] = listSkillInfo[1].m_strEvtName;
				ani_names[(int)AniCat.Skill2] = listSkillInfo[2].m_strAniName;
				evt_names[(int)AniCat.Skill2] = listSkillInfo[2].m_strEvtName;
			}
			else
			{
				ani_names[(int)AniCat.Pain] = (infoDicMonster.m_strResInitial).ToLower() + "_pain";
				foreach (var skillID in infoDicMonster.listSkillID)
				{
					// "-1" ends the monster's skill list; later entries are ignored.
					if (skillID == "-1")
						break;
					listSkillInfo.Add(DictUnity.single.InfoSkill.GetSkillInfo(skillID));
				}
				// Monster skill j maps to AniCat.Nor + j, so a monster's first listed skill plays
				// as its normal attack.
				for (int j = 0; j < listSkillInfo.Count; j++)
				{
					ani_names[(int)AniCat.Nor + j] = listSkillInfo[j].m_strAniName;
					evt_names[(int)AniCat.Nor + j] = listSkillInfo[j].m_strEvtName;
				}
				// boss
				if (infoDicMonster.m_sMonID % 10 > 0) {
					string strShowAniName = infoDicMonster.m_strResInitial.ToLower() + "_show";
					if(AniContainer.single.isExist(strShowAniName)) {
						ani_names[(int)AniCat.Show] = strShowAniName;
						AddAniClip(AniCat.Show);
					}
					else {
						Debug.LogWarning("Boss show animation not exist on " + infoDicMonster.m_strName);	
					}
				}
			}
			if (Info.m_eCurDunType == EDunType.eDunChallenge)
			{
				changeChallengeHP = true;				
			}
			SetUnitStat();
			// Loads every AniCat from Pain up to Max in enum order. Show is skipped here because
			// it is loaded above only for qualifying monsters.
			for (AniCat ani = AniCat.Pain; ani != AniCat.Max; ani = ani+1)
			{
				if (ani == AniCat.Victory || ani == AniCat.Idle || ani == AniCat.Show)
					continue;
				AddAniClip(ani);
			}
			_set_auto_rotation();
			
			// Opponents stay culled while not rendered until they come into range or JoinBattle
			// forces AlwaysAnimate.
			animation.cullingType = friendly ? AnimationCullingType.AlwaysAnimate : AnimationCullingType.BasedOnRenderers;
			
			if (!friendly) {
				// Opponents more than 7 columns past world.active_x, counted from their leftmost
				// column, start inactive. Example: pos[0] 20, fillWidth 2, active_x 10 gives 19 >
				// 17, so the unit is hidden.
				int fillWidth = infoDicMonster == null ? 1 : infoDicMonster.fillWidth - 1;
				if (pos[0] - fillWidth > world.active_x + 7)
					gameObject.SetActive(false);
				else
					animation.cullingType = AnimationCullingType.AlwaysAnimate;
			}
			
			// A unit whose UID matches the friend helper's is hidden at start.
			if (World.single.unitFriendHelper != null &&
			    infoUnit != null &&
			    infoUnit.m_nUnitUID == World.single.unitFriendHelper.infoUnit.m_nUnitUID)
			{
				gameObject.SetActive(false);
			}

			// Among extern helpers, only the one matching world.unitCurExternHelper stays active.
			if (world.FindExternHelper(this))
			{
				if (world.unitCurExternHelper != null &&
				    infoUnit.m_nUnitUID == world.unitCurExternHelper.infoUnit.m_nUnitUID)
				{
					gameObject.SetActive(true);
				}
				else
				{
					gameObject.SetActive(false);
				}
			}
			
			int cntSkill = listSkillInfo.Count;
			stateSkill = new StateSkill[cntSkill];
			for (int iSkill = 0; iSkill < cntSkill; iSkill++) {
				// The charge display is on for the normal attack, for every opponent skill and for
				// the friend helper's skills.
				bool bShowCharge = iSkill == 0 // 평캔
					|| !friendly // 적
						|| world.unitFriendHelper == this;//외부연합 unit
				stateSkill[iSkill] = new StateSkill(listSkillInfo[iSkill], this, GetEvent((AniCat)((int)AniCat.Nor + iSkill)), bShowCharge);
				JChallengeUnitInfo info;
				// In a challenge dungeon, saved charges for skills 1 and 2 are restored to
				// friendly player units that have a stored record.
				if (friendly &&
				    infoDicUnit != null &&
				    Info.m_dictChallengeUnitInfo.TryGetValue(infoUnit.m_nUnitUID, out info))
				{
					switch (iSkill)
					{
					case 1:
						stateSkill[iSkill].charged = (JInt) (int) info.m_bySkillCharge1;
						break;
					case 2:
						stateSkill[iSkill].charged = (JInt) (int) info.m_bySkillCharge2;
						break;
					}
				}
			}
			
			// Marks whether this monster's damage feeds boss-HP reporting. In a boss dungeon it
			// must be the selected boss; in guild raid or world boss it must match
			// Info.sExternBossID, and its attack-up timer starts now.
			if (infoDicMonster != null && !friendly)
			{
				if (Info.m_eCurDunType == EDunType.eDunBoss)
				{
					if (Info.m_dicBossList != null && Info.m_dicBossList.Count > 0
					    && Info.m_dicBossList[Info.m_nCurSelectedBossUID].m_sMonsterID == (JShort)infoDicMonster.m_sMonID)
					{
						reportBossHP = true;
					}
				}
				else if (Info.m_eCurDunType == EDunType.eDunGuildRaid
				         || Info.m_eCurDunType == EDunType.eDunWorldBoss)
				{
					if (Info.sExternBossID == infoDicMonster.m_sMonID)
					{
						reportExternBossHP = true;
						timeToExternBossAtkUp = Time.timeSinceLevelLoad;
					}
					// The period is set for every monster in these dungeons, but Update only uses
					// it when reportExternBossHP is true.
					if (Info.m_eCurDunType == EDunType.eDunGuildRaid)
					{
						sExternBossAtkUpTimeSection = Statics.m_sGuildRaidBossAtkUpTimeSection;
						fExternBossAtkUpRate = Statics.m_fGuildRaidBossAtkUpRate;
					}
					else if (Info.m_eCurDunType == EDunType.eDunWorldBoss)
					{
						sExternBossAtkUpTimeSection = Statics.m_sWorldBossAtkUpTimeSection;
						fExternBossAtkUpRate = Statics.m_fWorldBossAtkUpRate;
					}
				}
			}
		}
		
		/// <summary>
		/// Brings a unit into the fight. It plays the show clip if one exists; otherwise it starts
		/// Nor at a random phase so units do not idle in sync. It then enters the requested state
		/// and resets every skill cooldown, with only half cooldown for friendlies joining from
		/// extern.
		/// </summary>
		public void JoinBattle( State stateTo ) {
			animation.cullingType = AnimationCullingType.AlwaysAnimate;
			if (infoDicMonster != null && ExistAnimation( AniCat.Show ))
			{
				PlayAnimation( AniCat.Show );
			}
			else
			{
				PlayAnimation( AniCat.Nor );
				float start_rand = UnityEngine.Random.Range(0f, GetAniLength( AniCat.Nor ));
				SetAniPos(start_rand);
			}
			_set_auto_rotation();
			
			switch (stateTo) {
			case State.Showing:
				_start_showing();
				break;
			case State.Tagin:
				_start_tag_in();
				break;
			default:
				state = State.Waiting;
				break;
			}
			
			// charging
			for (int i = 0; i < stateSkill.Length; i++)
				if (joinFromExtern && friendly)
					stateSkill[i].ResetHalfCool();
				else
					stateSkill[i].ResetCool();
		}
		
		/// <summary>
		/// Starts the run to the unit's grid cell; for opponents nothing happens because
		/// _start_moving returns early.
		/// </summary>
		public void RemoveBattle() {
			_start_moving();
		}

		/// <summary>
		/// For a newbie, this makes the unit report damage only to world.fBossDmg, so its hp never
		/// drops.
		/// </summary>
		public void SetTutoBoss() {
			if (Info.isNewbee)
			{
				reportExternBossHP = true;
			}
		}

		protected override void Update () {
			base.Update();
			
			// Buffs run before the state dispatch, so an HP buff can kill the unit in the same
			// frame its state logic runs.
			_on_buff();
			
			switch (state) {
			case State.Waiting:
				_on_waitting();
				break;
			case State.Moving:
				_on_moving();
				break;
			case State.Attack:
				_on_attack();
				break;
			case State.Arrived:
				_on_arrived();
				break;
			case State.Die:
				_on_die();
				break;
			case State.Zombie:
				_on_zombie();
				break;
			case State.Showing:
				_on_showing();
				break;
			case State.Tagin:
				_on_tag_in();
				break;
			case State.Tagout:
				_on_tag_out();
				break;
			}
			
			// The flash ends at whichever comes first: the game-time length or 0.1 s of real time.
			// This still restores the shader when game time is slowed or paused.
			if (timeToTwinkle > 0f) {
				if (timeToTwinkle < Time.timeSinceLevelLoad || timeToTwinkleReal < Time.realtimeSinceStartup) {
					_recover_shader();
					timeToTwinkle = 0;
				}
			}
			// Each period adds Info.nExternBossAtkUp, truncated to int, and adds it twice once
			// past Info.fExternAtkUpLimitTime. Example: period 30 and step 50 give +50 at t≈31,
			// and +100 per period after the limit.
			if (reportExternBossHP && (float)timeToExternBossAtkUp + sExternBossAtkUpTimeSection < Time.timeSinceLevelLoad)
			{
				timeToExternBossAtkUp = Time.timeSinceLevelLoad;
				atk += (int) Info.nExternBossAtkUp;
				if (Time.timeSinceLevelLoad > Info.fExternAtkUpLimitTime)
				{
					atk += (int) Info.nExternBossAtkUp;
				}
			}
			
			if (UnityEngine.Input.GetKeyDown(KeyCode.E) && uid == 0 && friendly) {
				EffManager.single.AddUnitEff("hit_sword", transform);
			}
		}
		
		/// <summary>
		/// The facing point is set one unit ahead in the camp's forward direction.
		/// </summary>
		public void SetPos(int x, int z) {
			pos[0] = x;
			pos[1] = z;
			tarLook = GetVecPos();
			tarLook.x += friendly ? 1.0f : -1.0f;
		}
		
		/// <summary>
		/// Float division; hpMax of zero gives infinity or NaN instead of throwing.
		/// </summary>
		public float GetHPRate() {
			return (float)hp / hpMax;
		}

		/// <summary>
		/// Returns the centre of a horizon×vertical footprint. Example: horizon 3 gives delta 1, so
		/// a friendly at x=5 centres at 6 and an opponent at x=5 centres at 4, because opponents
		/// extend the other way.
		/// </summary>
		public Vector3 GetVecPos() {
			float delta = (horizon - 1) * 0.5f;
			if (!friendly)
				delta = -delta;
			return World.POS((float)pos[0] + delta, (float)pos[1] + ((float)vertical - 1) * 0.5f);
		}
		
		/// <summary>
		/// Extern-boss damage returns early, before the Die/Zombie check, so it is credited even
		/// after death. Heals still go through normally.
		/// </summary>
		public void ChangeHP(float change) {
			if (change < 0 && reportExternBossHP)
			{
				world.fBossDmg += change*-1;
				return;
			}
			if (state == State.Die || state == State.Zombie)
				return;
			
			hp += change;
			if (change < 0 && reportBossHP)
			{
				world.fBossDmg += change*-1;
			}
			
			// If the World still expects a hit on this unit later, it becomes a Zombie and
			// _on_zombie finishes the death after that time.
			if (hp <= 0) {
				hp = 0;
				
				if (Time.timeSinceLevelLoad < world.GetTimeToLastHitTar(this)) {
					state = State.Zombie;
					return;
				}
				
				_start_die();
			}
			else if (hp > hpMax)
			{
				hp = hpMax;
			}
			else if (hp < hpMax * 0.3f)
			{
				if (!groggy)
					groggy = true;
			}
			else if (groggy)
				groggy = false;
		}
		
		/// <summary>
		/// Maps an AniCat to its stateSkill slot. An index outside the array is logged and returns
		/// null.
		/// </summary>
		public StateSkill GetStateSkill( AniCat ani ) {
			int idx = (int)ani - (int)AniCat.Nor;
			if (idx < 0 || idx >= stateSkill.Length) {
				Debug.LogError("overflow stateSkill #" + idx);
				return null;
			}
			if (stateSkill[idx] == null)
				return null;
			return stateSkill[idx];
		}
		
		/// <summary>
		/// Counts the event's target cell offsets; 0 when the animation has no event.
		/// </summary>
		public int GetNumTarget(AniCat ani) {
			AniEvent evt = GetEvent(ani);
			if (evt == null)
				return 0;
			
			return evt.listTarget.Count;
		}
		
		void _on_zombie() {
			if (Time.timeSinceLevelLoad < world.GetTimeToLastHitTar(this))
				return;
			
			_start_die();
		}
		
		/// <summary>
		/// Guarded so repeated calls do not restart the death. The pain clip at 0.1 speed is nearly
		/// frozen while the dissolve shader, with the texture for the unit's attribute, starts
		/// fully visible.
		/// </summary>
		void _start_die() {
			if (state == State.Die)
				return;
			
			state = State.Die;
			timeToDie = Time.timeSinceLevelLoad;
			timeToTwinkle = 0;
			PlayAnimation( AniCat.Pain );
			SetAniSpd( AniCat.Pain, 0.1f );
			
			_change_shader(world.shd_dissolve);
			_set_shader_tex("_DissolveTex", world.tex_dissolve[(int)attr]);
			_set_shader_val("_Cutoff", 1.0f);
			_set_shader_val("_FireCutoff", 1.0f);
			SoundContainer.single.Play(bone_type + "_die");
		}
		
		public float timeToDie;
		float timeShowDieEff;
		/// <summary>
		/// Death timeline: _Cutoff holds at 1 for 0.1 s and reaches 0 at 1.1 s; _FireCutoff and the
		/// shadow fade over 1 s; emission ends near 0.83 s; particles spawn only for the first 0.8
		/// s; after 1.1 s the unit is removed.
		/// </summary>
		void _on_die() {
			float dt = Time.timeSinceLevelLoad - timeToDie;
			if (dt > 1.1f) {
				world.RemoveUnit(this);
				return;
			}
			float alpha = Mathf.Min(1f, 1.1f - dt);
			_set_shader_val("_Cutoff", alpha);
			alpha = Mathf.Min(1f, 1f - dt);
			_set_shader_val("_FireCutoff", Mathf.Max(0f, alpha));
			_set_shader_emi_rate(Mathf.Max(0f, 1f - dt * 1.2f));
			if (transShadow)
				transShadow.renderer.material.SetColor("_TintColor", new Color(0f, 0f, 0f, Mathf.Max(0f, (1f - dt)) * 0.5f));
			
			if (dt > 0.8f)
				return;
			
			Vector3 pos, size;
			CalcBoneBound(out size, out pos);
			pos.y = (height - 0.2f) * 0.5f;
			size.y = pos.y;
			size.x = Mathf.Max(horizon * 0.25f, size.x);
			// Particles spawn at intervals inversely proportional to body area, e.g. area 1 gives
			// one per 0.013 s. The while loop catches up with several per frame, and footprints
			// under 0.01 spawn none.
			float area = size.x * height;
			if (area < 0.01f)
				return;
			
			float time_interval = 0.013f / area;
			while (dt >= timeShowDieEff) {
				timeShowDieEff += time_interval;
				// Random direction within ±90° about x and y around back (-z), scaled by the bone
				// bounds to place the particle on the body surface.
				Vector3 dir = Quaternion.AngleAxis(UnityEngine.Random.Range(-90f, 90f), Vector3.right) * Quaternion.AngleAxis(UnityEngine.Random.Range(-90f, 90f), Vector3.up) * Vector3.back;
				Vector3 effSpot = pos + new Vector3(dir.x * size.x, dir.y * size.y, dir.z * size.z);
				effSpot.y += 0.4f;
				effSpot.z -= 1f;
				EffManager.single.AddFreeEff("dissolve" + Stat.colInitial[(int)attr], effSpot);
			}
		}

		/// <summary>
		/// Crit chance is base plus buff; on a hit it returns criPwr plus the buff power, otherwise
		/// 1. Example: 0.1 + 0.05 gives a 15% chance.
		/// </summary>
		public float GetCriticalPower()
		{
			if (UnityEngine.Random.Range(0.0f, 1.0f) < criProb + buffVal[(int) EUnitBuffType.eCRI_PROB])
			{
				return criPwr + buffVal[(int) EUnitBuffType.eCRI_POWER];
			}
			else
			{
				return 1.0f;
			}
		}
		/// <summary>
		/// Avoidance comes only from the eAVOID buff; there is no base value.
		/// </summary>
		public bool IsAvoid()
		{
			if (UnityEngine.Random.Range(0.0f, 1.0f) < buffVal[(int) EUnitBuffType.eAVOID])
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Combines buff and infinite HP rates per second and applies them scaled by deltaTime, so
		/// they act as continuous regen or drain.
		/// </summary>
		void _on_buff() {
			float hpChangeBuff = (float)buffVal[(int) EUnitBuffType.eHP_CHANGE_GRADUAL] + (float)buffVal[(int) EUnitBuffType.eHP_CHANGE_MO];
			float hpChangeInfinite = (float)rcvHPG_Infinite + (float)rcvHPX_Infinite;
			float totalChange = hpChangeBuff + hpChangeInfinite;
			if (totalChange != 0) {
				ChangeHP( totalChange * Time.deltaTime );
			}
			if (hp > 0)
			{
				if (hpChangeBuff != 0 && timeToShowHPUI <= Time.timeSinceLevelLoad)
				{
					// The buff label appears at most once per second and shows at least ±1, e.g.
					// 0.4/s displays as 1. The critical label flag is consumed by this label.
					int showValue = hpChangeBuff > 0 ? Mathf.Max(1, (int)hpChangeBuff) : Mathf.Min(-1, (int)hpChangeBuff);
					GameObject goRes = GUIMgr.single.Create(GUIContainer.single.GetGUI( isShowCriticalHPUI ? "damagelabelcritical" : "damagelabel") , this.gameObject);
					isShowCriticalHPUI = false;
					if (goRes) {
						FrameDmgLabel dmgLabel = goRes.GetComponent<FrameDmgLabel>();
						dmgLabel.Play(showValue);
					}
					timeToShowHPUI = Time.timeSinceLevelLoad + 1f;
				}
				if (hpChangeInfinite != 0 && timeToShowHPUI_Extra <= Time.timeSinceLevelLoad)
				{
					// The infinite-rate label appears every 10 s showing ten times the per-second
					// rate, e.g. 0.35/s shows 3.
					float showValueFloat = hpChangeInfinite * 10;
					int showValue = showValueFloat > 0 ? Mathf.Max(1, (int) showValueFloat) : Mathf.Min(-1, (int) showValueFloat);
					GameObject goRes = GUIMgr.single.Create(GUIContainer.single.GetGUI("damagelabel"), this.gameObject);
					if (goRes)
					{
						FrameDmgLabel dmgLabel = goRes.GetComponent<FrameDmgLabel> ();
						dmgLabel.Play(showValue);
					}
					timeToShowHPUI_Extra = Time.timeSinceLevelLoad + 10.0f;
				}
			}
			// A positive eCOOL_START advances every skill's cooldown by deltaTime and also blocks
			// auto-skills in _on_waitting. Otherwise eCOOL_SPEED_UNIT is negated and applied only
			// to normal-attack skills, e.g. -0.5 advances them by 0.5·dt.
			if (buffVal[(int) EUnitBuffType.eCOOL_START] > 0)
			{
				foreach (StateSkill ss in stateSkill)
				{
					ss.AdvanceCoolStart(Time.deltaTime);
				}
			}
			else
			{
				float coolSpeedUnit = buffVal[(int) EUnitBuffType.eCOOL_SPEED_UNIT];
				if (coolSpeedUnit != 0)
				{
					coolSpeedUnit = -coolSpeedUnit;
					foreach (StateSkill ss in stateSkill)
					{
						if (!ss.atkNor)
						{
							continue;
						}
						ss.AdvanceCoolStart(Time.deltaTime*coolSpeedUnit);
					}
				}
			}
		}
		
		/// <summary>
		/// Plays pain and sets Waiting unless Zombie, which cuts off any attack in progress. Square
		/// units also turn to face the attacker.
		/// </summary>
		public void Hit(Transform transAtker, Vector3 posGreed) {
			if (state == State.Die)
				return;
			uiHit = true;
			
			PlayAnimation(AniCat.Pain);
			if (state != State.Die && state != State.Zombie)
				state = State.Waiting;

			//임시코드 영상에 적합하게 하기위해서..
			if (posGreed == Vector3.zero) {
				for (int z = 0; z < vertical; z++) {
					for (int x = 0; x < horizon; x++) {
						Vector3 spot = new Vector3(pos[0] - x, 0.005f, (pos[1] + z) * 2f);
						Effect eff = EffManager.single.AddFreeEff("greedhit", spot);
						if (eff)
							eff.SetDelay((horizon - x - 1 + z) * 0.2f);
					}
				}
			} else {
				posGreed.y = 0.005f;
				EffManager.single.AddFreeEff("greedhit", posGreed);
			}
			
			if (horizon == vertical) {
				Vector3 tarDir = transAtker.localPosition - transform.localPosition;
				if (!friendly)
					tarDir = -tarDir;
				transform.localRotation = Quaternion.FromToRotation(Vector3.right, tarDir.normalized);
			}
		}
		
		/// <summary>
		/// Non-square units only re-aim while attacking. Waiting and Attack face tarLook; Moving
		/// faces the move target until within 0.1.
		/// </summary>
		protected override void _set_auto_rotation() {
			if (horizon != vertical && state != State.Attack)
				return;
			switch (state) {
			case State.Waiting:
			case State.Attack:
				Vector3 tarDir = tarLook - transform.localPosition;
				// Opponents are mirrored by their negative x scale, so the direction is negated to
				// keep the rotation correct.
				if (!friendly)
					tarDir = -tarDir;
				transform.localRotation = Quaternion.FromToRotation(Vector3.right, tarDir);
				break;
			case State.Moving:
				if (distMoveTarget > 0.1f) {
					tarDir = posMoveTarget - transform.localPosition;
					transform.localRotation = Quaternion.FromToRotation(Vector3.right, tarDir);
				}
				break;
			default:
				break;
			}
		}
		
		/// <summary>
		/// Restarts Nor when a clip has ended, and runs a pending tag-out before anything else.
		/// </summary>
		void _on_waitting() {
			if (catAni != AniCat.None && !animation.isPlaying) {
				PlayAnimation(AniCat.Nor);
			}
			if (mustTagOut) {
				mustTagOut = false;
				_start_tag_out();
				return;
			}
			switch (world.state) {
			case StateBattle.Battle:
				if (buffVal[(int) EUnitBuffType.eCOOL_START] > 0)
				{
					break;
				}
				// During battle a skill is queued only if it is auto (or Info.autoSkill is on),
				// not already reserved or started, charged, and passes pass_ai. Push marks it and
				// AddAction passes the charge count.
				for (int skill_idx = 0; skill_idx < stateSkill.Length; skill_idx++) {
					if (!stateSkill[skill_idx].auto && !Info.autoSkill)
						continue;
					if (stateSkill[skill_idx].reserved || stateSkill[skill_idx].started)
						continue;

					stateSkill[skill_idx].CalcCharge();
					if (stateSkill[skill_idx].charged == 0)
						continue;

					if (!pass_ai(stateSkill[skill_idx].info))
						continue;

					stateSkill[skill_idx].Push();
					world.AddAction(this, (AniCat)(int)AniCat.Nor + skill_idx
					                , (int)stateSkill[skill_idx].charged);
				}
				break;
			case StateBattle.Moving:
				_start_moving();
                break;
			default:
				break;
			}
		}
		
		/// <summary>
		/// Extra gates for player units' auto skills; null info and monsters always pass.
		/// </summary>
		bool pass_ai(JDictSkillInfo info) {
			if (info == null)
				return true;

			if (infoDicMonster != null)
				return true;
			
			if (info.m_iSkillID == 95 || info.m_iSkillID == 147 || info.m_iSkillID ==148) {
				//9.3일에 리뉴얼된 신다미네 자동 스킬 사용 조건을 수정
				//1. 야생연합 던젼 또는 보스관문일 경우 : 험지 vs 일반던젼은 험지스킬 사용가능
				//2. 평소 던젼일 경우 : 보스관문앞에서만 스킬사용
				if(!Info.is_pvp && Info.m_eCurDunType == EDunType.eDunNagnejang && world.active_x <= world.boss_interval){
					return false;
				}

				// Passes when the camp's summed hp is under half its summed hpMax, e.g. 300 of
				// 1000; an empty total passes.
				float amount_hp = 0f;
				float amount_hp_max = 0f;
				List<UnitBattle> list = friendly ? world.listFriendly : world.listOpponent;
				foreach(UnitBattle unit in list){
					if(unit == null)
						continue;
					
					amount_hp += unit.hp;
					amount_hp_max += unit.hpMax;
				}
				if(amount_hp_max == 0)
					return true;
				if(amount_hp / amount_hp_max < .5f)
					return true;
				return false;
			}
			// For these skill IDs, and for eNM-class skills without attack power, it passes only
			// if some active ally in the camp is below 90% HP.
			if ((info.m_iSkillID >= 91 && info.m_iSkillID <= 93) || (info.m_iSkillID >= 97 && info.m_iSkillID <= 102)
				|| (infoDicUnit != null && infoDicUnit.m_eClass == EUnitClass.eNM && info.m_fAtkPower <= 0f)) {
				for (int i = 0; i < JConstant.MAX_POS_SIZE; i++) {
					UnitBattle find = world.GetActiveUnit(i, friendly);
					if (find == null)
						continue;
					if (find.gameObject.activeSelf == false)
						continue;
					if (find.hp < find.hpMax * 0.9f)
					   return true;
				}
				return false;
			}
			return true;
		}

		void _on_moving() {
			_set_auto_rotation();

			// Speed is 3 units per second along the facing. With a Stop clip, the last unit of
			// distance slows linearly, e.g. 0.5 left gives 1.5.
			float dash_multi = 3f;
			bool with_ani = !string.IsNullOrEmpty(ani_names[(int)AniCat.Stop]);
			if (with_ani && distMoveTarget < 1f)
				dash_multi = 1f + distMoveTarget; // 3에서 1로 줄어든다
			Vector3 vTemp = transform.localPosition;
			vTemp += transform.localRotation * (Vector3.right * dash_multi) * Time.deltaTime;
			transform.localPosition = vTemp;
			Vector3 posDistMove = (posMoveTarget - vTemp);
			distMoveTarget = Vector3.Dot(dirMoveTarget, posDistMove);
			var isArrived = distMoveTarget <= 0f;
			// With a Stop clip, arrival is when no clip is playing, and Stop replaces Run inside
			// the last unit. Without one, arrival is when the projected distance reaches zero.
			if (with_ani) {
				if (!animation.isPlaying) {
					state = State.Arrived;
					PlayAnimation(AniCat.Nor);
					isArrived = true;
				} else if (distMoveTarget < 1f && catAni == AniCat.Run) {
					PlayAnimation(AniCat.Stop);
				}
			} else if (isArrived) {
				state = State.Arrived;
				PlayAnimation(AniCat.Nor);
			}
			// On arrival the unit snaps to its exact grid position, removing any overshoot.
			if (isArrived) {
				transform.localPosition = GetVecPos();
			}
		}
		
		/// <summary>
		/// Arrived units wait until the world is Ready or in Battle.
		/// </summary>
		void _on_arrived() {
			if (world.state == StateBattle.Ready || world.state == StateBattle.Battle)
				state = State.Waiting;
		}
		
		/// <summary>
		/// The attack ends when its clip stops, unless pain interrupted it. The unit then snaps
		/// back to its cell; otherwise any dash continues.
		/// </summary>
		void _on_attack() {
			if (!animation.isPlaying && catAni != AniCat.Pain) {
				state = State.Waiting;
				PlayAnimation(AniCat.Nor);
				transform.localPosition = GetVecPos();
				return;
			}
			_on_dash();
		}
		
		/// <summary>
		/// The eased rate blends start and end positions. Dec stays linear, Inc eases in, Bnc eases
		/// both ends, and anything else eases out; at t=0.5 these give 0.5, 0.293, 0.5 and 0.707.
		/// </summary>
		void _on_dash() {
			if (timeLengthDash <= 0)
				return;
			
			float rate = Time.timeSinceLevelLoad - timeStartDash;
			if (rate >= timeLengthDash) {
				timeLengthDash = 0f;
				transform.localPosition = posEndDash;
			} else {
				rate /= timeLengthDash;
				if (algDash == Alg.Dec) {}
				else if (algDash == Alg.Inc) rate = 1f - Mathf.Cos(rate * Mathf.PI * 0.5f);
				else if (algDash == Alg.Bnc) rate = 0.5f - Mathf.Cos(rate * Mathf.PI) * 0.5f;
				else rate = Mathf.Sin(rate * Mathf.PI * 0.5f);
				transform.localPosition = posStartDash * (1f - rate) + posEndDash * rate;
			}
		}
		
		/// <summary>
		/// One-second alpha ramp. A fade-out deactivates the unit and removes it from the world;
		/// either direction returns the state to Waiting.
		/// </summary>
		void _on_fade(bool fadein) {
			float dt = Time.timeSinceLevelLoad - timeToFade;
			if (dt >= 1f) {
				_recover_shader();
				state = State.Waiting;
				if (!fadein) {
					gameObject.SetActive(false);
					world.OutUnitInWorld(this);
				}
			} else {
				float alpha = fadein ? dt : 1f - dt;
				_set_shader_alpha(alpha);
				if (transShadow)
					transShadow.renderer.material.SetColor("_TintColor", new Color(0, 0, 0, Mathf.Max(0, alpha * 0.5f)));
			}
		}
		void _on_showing() {
			_on_fade(true);
		}
		void _on_tag_in() {
			_on_fade(true);
		}
		void _on_tag_out() {
			_on_fade(false);
		}
		
		/// <summary>
		/// Coroutine that chooses the target centre, fills skill.tarUnits and tarPoses, aims the
		/// unit and starts the attack animation. A target of -1 means no centre, and every slot of
		/// the camp is visited instead.
		/// </summary>
		public IEnumerator StartAttack(AniCat cat) {
			var statePrev = State.Max;
			AniEvent evt = GetEvent(cat);
			int idxSkill = (int)cat - (int)AniCat.Nor;
			var skill = stateSkill[idxSkill];
			if (evt != null) {
				int target = -1;
				skill.useTarUnitPos = evt.perUnit;
				// evt is non-null here, so left is true when the targets are in the friendly camp:
				// a friendly hitting opponents gets false, which matches GetActiveUnit(i,
				// friendly) used for allies elsewhere.
				bool left = evt == null ? !friendly : !(evt.opponent == friendly);
				switch (evt.auto_target) {
				case Stat.AutoTargeting.Simple:
					target = world.FindSimpleTarget(left);
					break;
				
				case Stat.AutoTargeting.FeedBack:
                    target = world.GetActiveLocation(friendly, pos[0], pos[1]);
                    break;

				case Stat.AutoTargeting.HighAtker:
					// Takes the highest atk with a strict comparison, so ties keep the earlier
					// slot, and a unit with atk 0 is never picked.
					float maxAtk = 0;
					for (int i = 0; i < JConstant.MAX_POS_SIZE; i++)
					{
						UnitBattle unit = world.GetActiveUnit(i, left);
						if (unit == null || unit.state == State.Zombie || unit.state == State.Die)
						{
							continue;
						}
						if (unit.atk > maxAtk)
						{
							target = i;
							maxAtk = unit.atk;
						}
					}
					break;
				
				case Stat.AutoTargeting.LowHP:
					float rate = float.MaxValue;
					for (int i = 0; i < JConstant.MAX_POS_SIZE; i++)
					{
						UnitBattle unit = world.GetActiveUnit(i, left);
						if (unit == null || unit.state == State.Zombie || unit.state == State.Die)
						{
							continue;
						}
						// Opponents are ranked by absolute hp and allies by HP ratio.
						float rate_now = evt.opponent ? unit.hp.get() : unit.GetHPRate();
						if (rate_now < rate)
						{
							target = i;
							rate = rate_now;
						}
					}
					break;
				
				case Stat.AutoTargeting.Healer:
					for (int i = 0; i < JConstant.MAX_POS_SIZE; i++)
					{
						UnitBattle unit = world.GetActiveUnit(i, left);
						if (unit == null || unit.state == State.Zombie || unit.state == State.Die)
						{
							continue;
						}
						// Starts with the first living slot and switches to the first later unit
						// of class ePR, then stops.
						if (target == -1)
						{
							target = i;
						}
						else if (unit.infoDicUnit.m_eClass == EUnitClass.ePR)
						{
							target = i;
							break;
						}
					}
					break;
				case Stat.AutoTargeting.CenterSameZ:
					target = 3 + pos[1] % 3;
					break;
					case Stat.AutoTargeting.All:
					{
					}
					break;
				default:
					target = 4;
					break;
				}
				
				if (target > -1) {
					int x = 0;
					int z = 0;
					world.GetActivePos(target, left, ref x, ref z);
					//어택 위치를 조정한다. limit으로 제한해서 라인에서 최소 라인으로 최대 데미지를 핀치 시킨다.
					if (left)
					{
						int xMin = world.active_x + 2 + evt.tarMin[0];
						int xLimit = world.active_x + 2 + evt.tarLimit[0];
						if (x < xLimit)
						{
							x = xLimit;
						}
						else if (x > xMin)
						{
							x = xMin;
						}
					}
					else
					{
						int xMin = world.active_x + 5 - evt.tarMin[0];
						int xLimit = world.active_x + 5 - evt.tarLimit[0];
						if (xLimit < x)
						{
							x = xLimit;
						}
						else if (xMin > x)
						{
							x = xMin;
						}
					}
					if (evt.tarLimit[1] < z)
					{
						z = evt.tarLimit[1];
					}
					else if (evt.tarMin[1] > z)
					{
						z = evt.tarMin[1];
					}
					target = world.GetActiveLocation(left, x, z);

				}
				
				// Waits for any other targeting session to end, starts one with the proposed
				// target, waits for the player's choice, then returns the world to Battle. The
				// previous state is restored at the end.
				if( evt.manualTargeting ) {
					while( world.state == StateBattle.Targeting ) {
						yield return null;
					}
					world.StartTargeting( left, skill, target );
					statePrev = this.state;
					this.state = State.Targeting;
					while( world.state == StateBattle.Targeting ) {
						yield return null;
					}
					target = world.targetManual;
					world.state = StateBattle.Battle;
				} 
				
				skill.tarUnits.Clear();
				skill.tarPoses.Clear();
				
				// With a centre, event offsets are walked around it, with x mirrored for the other
				// camp; without one, every slot is walked.
				int maxT = JConstant.MAX_POS_SIZE;
				int xCenter = 0, zCenter = 0;
				if (target > -1) {
					maxT = evt.listTarget.Count;
					world.GetActivePos(target, left, ref xCenter, ref zCenter);
				}
				
				for (int t = 0; t < maxT; t++) {
					int xTar = 0;
					int zTar = 0;
					UnitBattle unit = null;
					if (target > -1) {
						int[] local = evt.listTarget[t];
						xTar = xCenter + (left ? local[0] : -local[0]);
						// Columns past the grid are pulled back to the last one, e.g. width 8 and
						// xTar 10 give 7.
						if (evt.line3Target && xTar >= world.width)
							xTar -= xTar - world.width + 1;
						zTar = local[1] + zCenter;
						unit = world.GetUnitByPos(xTar, zTar);
					} else {
						unit = world.GetActiveUnit(t, left);
						world.GetActivePos(t, left, ref xTar, ref zTar);
					}
					
					// perUnit skips units already listed, so a unit covering several cells is
					// counted once.
					if (skill.useTarUnitPos && skill.tarUnits.IndexOf(unit) > -1)
						unit = null;
                    
					if (unit) {
						if (unit.gameObject.activeSelf == false || unit.state == State.Die || unit.state == State.Zombie)
							unit = null;
					}
					
					if (unit)
						switch (evt.target_filter) {
						case Stat.TargetFilter.SameAttr:
							if (attr != unit.attr)
								unit = null;
							break;
						}

					// Without a centre, empty slots are kept as null only for multi-offset events
					// and get no position, so tarUnits and tarPoses can differ in length. With a
					// centre, every cell is added with its position.
					if (unit == null && target == -1) {
						if (evt.listTarget.Count > 1)
							skill.tarUnits.Add(null);
					} else {
						skill.tarUnits.Add(unit);
						skill.tarPoses.Add(World.POS(xTar, zTar));
					}
				}
				
				if (target > -1) {
					int x = 0, z = 0;
					world.GetActivePos(target, left, ref x, ref z);
					// -1 marks "no unit z found"; when set, tarLook takes the target unit's own z
					// centre.
					float zTargetUnit = 0f - 1f;
					if (evt.perUnit) {
						UnitBattle found = world.GetActiveUnit(target, left);
						if (found)
							zTargetUnit = found.GetVecPos().z;
					}
					tarLook = World.POS(x, z);
					// If the target cell is the unit's own, the facing point is pushed forward so
					// the facing direction is not zero.
					if (x == pos[0] && z == pos[1])
						tarLook.x += friendly ? 1f : -1f;
					if (zTargetUnit != 0 - 1f)
						tarLook.z = zTargetUnit;
				} else {
					tarLook = GetVecPos();
					tarLook.x += friendly ? 1f : -1f;
				}
			}
			
			state = State.Attack;
			timeLengthDash = 0;
			PlayAnimation(cat);
			if (skill != null) {
				skill.Start();
				// Charged skills (charge above 1) with a defined hit window push a split effect
				// over that window, counted from now: Atk for skills against opponents, Buff
				// otherwise.
				if (idxSkill > 0 && skill.charged > 1 && skill.evt != null
                	&& skill.evt.timeHitStart != -1.0f && skill.evt.timeHitEnd != -1.0f) {

	                World.SpcSplit spc = World.SpcSplit.Buff;
	                if (skill.evt.opponent)
	                    spc = World.SpcSplit.Atk;

	                world.PushSplit(this, spc, Time.timeSinceLevelLoad + skill.evt.timeHitStart, Time.timeSinceLevelLoad + skill.evt.timeHitEnd, skill);
				}
			}
            _set_auto_rotation();
            
            if( this.state == State.Targeting ) {
                this.state = statePrev;
            } 
		}
		
		/// <summary>
		/// The unit only returns to waiting if cat is still the playing clip, so a stale call does
		/// not reset a newer action. The skill's End runs either way.
		/// </summary>
		public void EndAttack(AniCat cat) {
			if (cat == catAni) {
				if (state != State.Die && state != State.Zombie)
					state = State.Waiting;
				PlayAnimation(AniCat.Nor);
				_set_auto_rotation();
				transform.localPosition = GetVecPos();
			}
			int idxSkill = (int)cat - (int)AniCat.Nor;
			if (stateSkill[idxSkill] != null)
				stateSkill[idxSkill].End();
		}
		
		/// <summary>
		/// Only friendlies move. A unit with a master waits until the master has been Moving for
		/// 0.1 s or has Arrived, which makes followers start in a chain.
		/// </summary>
		void _start_moving() {
			if (!friendly)
				return;
			UnitBattle master = world.GetMaster(this);
			if (master != null) {
				if (master.state != State.Moving || Time.timeSinceLevelLoad < master.timeToMove + 0.1f)
					if (master.state != State.Arrived)
						return;
			}
			state = State.Moving;
			PlayAnimation(AniCat.Run);
			// The friend helper gets a 1.5 s Buff split once per battle, guarded by
			// world.alreadyRunHelper.
			if (this == world.unitFriendHelper && !world.alreadyRunHelper) {
				world.alreadyRunHelper = true;
				world.PushSplit(this, World.SpcSplit.Buff, Time.timeSinceLevelLoad, Time.timeSinceLevelLoad + 1.5f, null);
			}
			timeToMove = Time.timeSinceLevelLoad;
			// Direction from the current position to the grid cell; _on_moving projects the
			// remaining distance onto it.
			posMoveTarget = World.POS(pos);
			dirMoveTarget = posMoveTarget - transform.localPosition;
			dirMoveTarget.Normalize();
		}

		/// <summary>
		/// Fades in and shows a "JOIN" label over the unit.
		/// </summary>
		void _start_tag_in() {
			state = State.Tagin;
			_start_fade(true);
			
			GameObject goRes = GUIMgr.single.Create(GUIContainer.single.GetGUI( "damagelabel" ) , this.gameObject);
			if (goRes) {
				FrameDmgLabel dmgLabel = goRes.GetComponent<FrameDmgLabel>();
				dmgLabel.Play("JOIN");
			}
		}
		void _start_tag_out() {
			state = State.Tagout;
			_start_fade(false);
		}
		/// <summary>
		/// Deferred: _on_waitting starts the fade-out, and queued actions are cancelled now.
		/// </summary>
		public void TagOut() {
			mustTagOut = true;
			world.CancelAction(this);
		}
		
		void _start_showing() {
			state = State.Showing;
			_start_fade(true);
		}
		
		void _start_fade(bool fadein) {
			_change_shader(world.shd_alpha);
			_set_shader_alpha(fadein ? 0f : 1f);
			if (transShadow)
				transShadow.renderer.material.SetColor("_TintColor", new Color(0, 0, 0, fadein ? 0f : 0.5f));
			timeToFade = Time.timeSinceLevelLoad;
			
		}
		
		/// <summary>
		/// Stops distFromEnemy × scale short of tarLook and never moves backwards. Example: 5 away,
		/// distance 1, scale 1.5 gives a 3.5 dash.
		/// </summary>
		public void Dash(float timeLength, float distFromEnemy, Alg alg) {
			Vector3 dir = tarLook - transform.localPosition;
			float unitSize = infoDicMonster == null ? 1f : infoDicMonster.m_fScale;
			float distDash = Mathf.Max(0f, dir.magnitude - distFromEnemy * unitSize);
			Vector3 posDash = transform.localPosition + dir.normalized * distDash;
			Dash(timeLength, posDash, alg);
		}
		public void Dash(float timeLength, Vector3 posEnd, Alg alg) {
			timeStartDash = Time.timeSinceLevelLoad;
			// With no dash running, the dash starts from the grid position; otherwise it starts
			// from the current position, so chained dashes continue smoothly.
			posStartDash = timeLengthDash == 0 ? GetVecPos() : transform.localPosition;
			posEndDash = posEnd;
			timeLengthDash = timeLength;
            algDash = alg;
		}
		/// <summary>
		/// Linear return to the grid cell over timeLength.
		/// </summary>
		public void BackDash(float timeLength) {
			timeStartDash = Time.timeSinceLevelLoad;
			timeLengthDash = timeLength;
			posStartDash = transform.localPosition;
			posEndDash = GetVecPos();
			algDash = Alg.Dec;
		}
		
		float timeToTwinkle;
		float timeToTwinkleReal;
		/// <summary>
		/// Flashes a solid colour until Update's twinkle check restores the shader; dead units are
		/// ignored.
		/// </summary>
		public void Twinkle(float timeLength, Color col) {
			if (state == State.Die)
				return;
			
			timeToTwinkle = Time.timeSinceLevelLoad + timeLength;
			timeToTwinkleReal = Time.realtimeSinceStartup + 0.1f;
			_change_shader(world.shd_solid);
			_set_shader_col("_SolidColor", col);
		}
		
		/// <summary>
		/// Units that are not valid targets are dimmed to 0.3 alpha.
		/// </summary>
		public void RenderInTarget(bool inTarget) {
			if (inTarget) {
				_recover_shader();
			} else {
				_change_shader(world.shd_alpha);
				_set_shader_alpha(0.3f);
			}
		}
		#region UnitStat
		#region UnitStatSet
		/// <summary>
		/// Leader and guild buffs are applied before stats, and hpMax later adds buffVal eMAX_HP.
		/// hp ends as hpMax minus any HP loss carried in from a challenge dungeon or the selected
		/// boss.
		/// </summary>
		void SetUnitStat()
		{
			AdjustLeaderSkill();
			AdjustGuildBuff();
			float nChallengeMaxHPLost = 0f;
			if (infoUnit != null)
			{
				int level = UnitGetLevel(infoDicUnit.m_byGrade, (int) infoUnit.m_nUnitExp);
				atk = Unit.GetUnitAtkPow((short) infoUnit.m_sUnitID, (byte) infoUnit.m_byUpgLv, (byte) level);
				hpMax = Unit.GetUnitHP((short) infoUnit.m_sUnitID, (byte) infoUnit.m_byUpgLv, (byte) level);
				// Attack speed becomes a cooldown, e.g. 30 gives 2.
				rateNorCool = 60f/infoDicUnit.m_fAtkSpeed;
				criProb = infoDicUnit.m_fCriRate;
				criPwr = infoDicUnit.m_fCriPower;
				if (friendly)
				{
					var wepUID = Info.ItemGetEquip(infoUnit.m_nUnitUID, EEquipType.eITEM_WEAPON);
					var accUID = Info.ItemGetEquip(infoUnit.m_nUnitUID, EEquipType.eITEM_ACCESSORY);
					AddItemStat(wepUID);
					AddItemStat(accUID);
				}
				else if (Info.is_pvp)
				{
					var wepUID = Info.ItemGetPVPEnemyEquip(infoUnit.m_nUnitUID, EEquipType.eITEM_WEAPON);
					var accUID = Info.ItemGetPVPEnemyEquip(infoUnit.m_nUnitUID, EEquipType.eITEM_ACCESSORY);
					AddItemStat(wepUID);
					AddItemStat(accUID);
				}
				hpMax = hpMax + (float)buffVal[(int) EUnitBuffType.eMAX_HP];
				//PVP는 HP 1.5배 추가
				if(Info.is_pvp)
				{
					hpMax = (float)hpMax*1.5f;
				}
				// A stored current HP becomes hp through the loss value; a stored 0 leaves full
				// HP.
				if (changeChallengeHP)
				{
					float fChallengeCurHP = CalcChallengeHP(infoUnit.m_nUnitUID, true);
					if (fChallengeCurHP > 0)
					{
						nChallengeMaxHPLost = hpMax - fChallengeCurHP;
					}
				}
			}
			else if (infoDicMonster != null)
			{
				atk = infoDicMonster.m_fAtkPow*World.single.atk_rate_diff;
				hpMax = infoDicMonster.m_nMaxHP*World.single.hp_rate_diff;
				rateNorCool = 60f/infoDicMonster.m_fAtkSpeed;
				criProb = infoDicMonster.m_fCriRate;
				criPwr = infoDicMonster.m_fCriPower;
				// The selected boss in a boss dungeon starts with m_fCurSelectedBossChangeHp
				// already removed.
				if (Info.m_eCurDunType == EDunType.eDunBoss
				    && (JShort) infoDicMonster.m_sMonID == Info.m_dicBossList[Info.m_nCurSelectedBossUID].m_sMonsterID)
				{
					nChallengeMaxHPLost = Info.m_fCurSelectedBossChangeHp;
				}
				if (changeChallengeHP)
				{
					nChallengeMaxHPLost = CalcChallengeHP(infoDicMonster.m_sMonID, false);
					nChallengeMaxHPLost = hpMax - nChallengeMaxHPLost;
				}
			}
			else
			{
				Debug.LogError("Cannot found unit or dictmonster");
			}
			hp = hpMax - nChallengeMaxHPLost;
		}
		/// <summary>
		/// Friendlies apply leader slot 0 plus slot 1, or 3 + curExternUintIdx in guild raid or
		/// world boss; opponents apply slot 2. Slots that are empty or attribute-filtered are
		/// skipped, and each buff UID is recorded in world.listLeaderSkillUID.
		/// </summary>
		public void AdjustLeaderSkill()
		{
			if (infoDicUnit == null)
			{
				return;
			}
			int[] arLeaderSkillIdx = new int[friendly ? 2 : 1];
			if (friendly)
			{
				arLeaderSkillIdx[0] = 0;
				if (Info.m_eCurDunType == EDunType.eDunGuildRaid || Info.m_eCurDunType == EDunType.eDunWorldBoss)
				{
					arLeaderSkillIdx[1] = 3 + world.curExternUintIdx;
				}
				else
				{
					arLeaderSkillIdx[1] = 1;
				}
			}
			else
			{
				arLeaderSkillIdx[0] = 2;
			}
			if (world.m_arLeaderSkillAdjust == null)
			{
				return;
			}
			foreach (int idxLeaderSkill in arLeaderSkillIdx)
			{
				AdjustLeaderSkill infoAdjust = world.m_arLeaderSkillAdjust[idxLeaderSkill];
				if (infoAdjust == null)
				{
					continue;
				}
				if (infoAdjust.infoLeader == null)
				{
					continue;
				}
				if (infoAdjust.filterAttr != EUnitAttr.eNONE && infoAdjust.filterAttr != infoDicUnit.m_eAttribute)
				{
					continue;
				}
				int nUID = world.AdjustBuff(this, infoAdjust.infoLeader.m_jEffective.m_nType,
				                            infoAdjust.infoLeader.m_jEffective.m_fValue);
				world.listLeaderSkillUID.Add(nUID);
			}
		}
		/// <summary>
		/// Only friendly player units receive the guild buff.
		/// </summary>
		public void AdjustGuildBuff()
		{
			if (infoDicUnit == null)
			{
				return;
			}
			if (!friendly)
			{
				return;
			}
			if (world.m_arGuildBuffAdjust == null)
			{
				return;
			}
			AdjustGuildBuff info = world.m_arGuildBuffAdjust;
			world.AdjustBuff(this, info.m_nType, info.m_fValue);
		}
		/// <summary>
		/// -1 means an empty equipment slot. The item's fields are copied into a minimal record for
		/// the overload below.
		/// </summary>
		void AddItemStat(long nItemUID)
		{
			if (nItemUID == -1)
			{
				return;
			}
			JItemInfo infoItem;
			if (!Info.ItemGetInfo(nItemUID, out infoItem))
			{
				return;
			}
			JItemMinInfo infoMinItem = new JItemMinInfo();
			infoMinItem.m_sItemID = infoItem.m_sItemID;
			infoMinItem.m_byUpgLv = infoItem.m_byUpgLv;
			infoMinItem.m_fValue1 = infoItem.m_fValue1;
			infoMinItem.m_fValue2 = infoItem.m_fValue2;
			AddItemStat(infoMinItem);
		}
		/// <summary>
		/// Both item effects are scaled by grade and upgrade level and applied as buffs.
		/// </summary>
		void AddItemStat(JItemMinInfo infoItem)
		{
			if (infoItem == null)
			{
				return;
			}
			JDictItemInfo infoDic = Item.GetItemInfo((short)infoItem.m_sItemID);
			if (infoDic == null)
			{
				return;
			}
			float fValue1 = Item.CalcItemAbility(infoDic.m_jEffect1.m_nType, (float)infoItem.m_fValue1, (byte)infoDic.m_byGrade, (byte) infoItem.m_byUpgLv);
			float fValue2 = Item.CalcItemAbility(infoDic.m_jEffect2.m_nType, (float)infoItem.m_fValue2, (byte)infoDic.m_byGrade, (byte) infoItem.m_byUpgLv);
			World.single.AdjustBuff(this, infoDic.m_jEffect1.m_nType, fValue1);
			World.single.AdjustBuff(this, infoDic.m_jEffect2.m_nType, fValue2);       
		}
		/// <summary>
		/// Returns the stored current HP for the unit or monster, or 0 when there is none. For
		/// monsters the five slots are checked in order, and a later match wins.
		/// </summary>
		int CalcChallengeHP(long nID, bool bUnit)
		{
			int nChallengeMaxHPLost = 0;
			if (bUnit)
			{
				JChallengeUnitInfo info;
				if (Info.m_dictChallengeUnitInfo.TryGetValue(nID, out info))
				{
					nChallengeMaxHPLost = info.m_nCurHP;
				}
			}
			else
			{
				var sMonID = (short) nID;
				if (sMonID == Info.m_jChallengeMonInfo.m_sMonID1)
				{
					nChallengeMaxHPLost = Info.m_jChallengeMonInfo.m_nMonCurHP1;
				}
				if (sMonID == Info.m_jChallengeMonInfo.m_sMonID2)
				{
					nChallengeMaxHPLost = Info.m_jChallengeMonInfo.m_nMonCurHP2;
				}
				if (sMonID == Info.m_jChallengeMonInfo.m_sMonID3)
				{
					nChallengeMaxHPLost = Info.m_jChallengeMonInfo.m_nMonCurHP3;
				}
				if (sMonID == Info.m_jChallengeMonInfo.m_sMonID4)
				{
					nChallengeMaxHPLost = Info.m_jChallengeMonInfo.m_nMonCurHP4;
				}
				if (sMonID == Info.m_jChallengeMonInfo.m_sMonID5)
				{
					nChallengeMaxHPLost = Info.m_jChallengeMonInfo.m_nMonCurHP5;
				}
			}
			return nChallengeMaxHPLost;
		}
		#endregion
		#region UnitStatGet
		public string GetStatStr()
		{
			return "  [ATK]" + atk + 
				"\n  [MAXHP]" + hpMax +
				"\n";
		}
		public EUnitAttr eUnitAttr
		{
			get
			{
				if (infoDicUnit != null)
				{
					return infoDicUnit.m_eAttribute;
				}
				else
				{
					return infoDicMonster.m_eMonAttribute;
				}
			}
		}
		/// <summary>
		/// Difficulty stays very difficult except in non-PvP eDunNagnejang or eDunDim, which use
		/// the selected difficulty. Camp index 1 is friendly and 0 is opponent.
		/// </summary>
		public float GetAttrBonus(UnitBattle tarUnit)
		{
			EDunLv eDunLv = EDunLv.eDUN_VERYDIFFICULT;
			if (!Info.is_pvp)
			{
				if (Info.m_eCurDunType == EDunType.eDunNagnejang || Info.m_eCurDunType == EDunType.eDunDim)
				{
					eDunLv = Info.m_eCurSelectedDunDiff;
				}
			}
			int nAttackerCampIdx = friendly ? 1 : 0;
			return Settings.GetAttrBonus(nAttackerCampIdx, eDunLv, eUnitAttr, tarUnit.eUnitAttr);
		}
		#endregion
		public bool uiGaugeCreated;
		/// <summary>
		/// Set by Hit.
		/// </summary>
		public bool uiHit;
		/// <summary>
		/// Gate for the buff HP label, pushed 1 s ahead each time it is shown.
		/// </summary>
		public float timeToShowHPUI;
		/// <summary>
		/// Gate for the infinite-rate label, pushed 10 s ahead each time it is shown.
		/// </summary>
		public float timeToShowHPUI_Extra;
		public bool isShowCriticalHPUI;
		#endregion UnitStat
	}
	
}
