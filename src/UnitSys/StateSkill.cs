using System.Collections.Generic;
using UnityEngine;
using ContainerSys;
using JDict;
using UtilSys;

namespace UnitSys
{
	/// <summary>
	/// Cool-down and charge of one attack slot of a battle unit (slot 0 is the normal attack: no
	/// skill info for player units, the first skill for monsters), and the targets chosen when it starts. A charge is earned per full cool time; skills
	/// keep up to maxCharge charges, the normal attack one.
	/// </summary>
	public class StateSkill
	{
		public const int maxCharge = 3;

		public JDictSkillInfo info;
		public UnitBattle unit;
		public AniEvent evt;
		public bool atkNor;
		public bool auto;
		public JInt charged = (JInt)0;
		public int chargedUsed;
		public bool reserved;
		public bool started;
		public float timeStarted;
		public float timeCoolStart;
		public bool useTarUnitPos;
		public List<UnitBattle> tarUnits = new List<UnitBattle>();
		public List<Vector3> tarPoses = new List<Vector3>();

		public StateSkill(JDictSkillInfo infoTo, UnitBattle unitTo, AniEvent evtTo, bool autoTo)
		{
			info = infoTo;
			unit = unitTo;
			evt = evtTo;
			// Slot 0 (the normal attack) is built first, while unitTo.stateSkill[0] is still empty.
			atkNor = infoTo == null || (unitTo.stateSkill != null && unitTo.stateSkill.Length > 0 && unitTo.stateSkill[0] == null);
			auto = autoTo;
			timeCoolStart = Time.timeSinceLevelLoad;
		}

		public float coolTime
		{
			get
			{
				if (atkNor)
					return Mathf.Max(0.1f, (float)unit.rateNorCool);
				return Mathf.Max(0.1f, (float)info.m_fCoolTime);
			}
		}

		public void CalcCharge()
		{
			if (started || reserved)
				return;
			int max = atkNor ? 1 : maxCharge;
			int n = (int)((Time.timeSinceLevelLoad - timeCoolStart) / coolTime);
			charged = (JInt)Mathf.Clamp(n, 0, max);
		}

		/// <summary>
		/// Restarts charging; charges already held (e.g. restored in challenge mode) are kept.
		/// </summary>
		public void ResetCool()
		{
			timeCoolStart = Time.timeSinceLevelLoad - (int)charged * coolTime;
		}

		public void ResetHalfCool()
		{
			timeCoolStart = Time.timeSinceLevelLoad - ((int)charged + 0.5f) * coolTime;
		}

		public void AdvanceCoolStart(float dt)
		{
			timeCoolStart += dt;
		}

		public void Push()
		{
			reserved = true;
		}

		public void Start()
		{
			reserved = false;
			started = true;
			timeStarted = Time.timeSinceLevelLoad;
			chargedUsed = Mathf.Max(1, (int)charged);
		}

		public void End()
		{
			if (!started)
				return;
			started = false;
			charged = (JInt)0;
			ResetCool();
		}

		/// <summary>
		/// Damage or heal rate from the charges spent: each charge past the first adds
		/// UnitBattle.bonusCharge when the skill takes the bonus.
		/// </summary>
		public float ChargeRate()
		{
			if (info == null || !info.m_bBonusCharge || chargedUsed <= 1)
				return 1f;
			return 1f + (float)UnitBattle.bonusCharge * (chargedUsed - 1);
		}
	}
}
