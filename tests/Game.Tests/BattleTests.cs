// Battle rules that decide a fight: WorldSys.World and UnitSys.UnitBattle in the Battle scene of the engine stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using EventSys;
using JClass;
using JDict;
using UnitSys;
using UnityEngine;
using WorldSys;
using Xunit;

public class BattleTests
{
	// Party of five grade-1 units at their top level 10 (RED, GREEN, WHITE, BLUE, GREEN) in dungeon 1 (easy): two waves of
	// monsters, then the boss. Returns once the fight is on, with auto battle switched on as its button does.
	static World StartBattle()
	{
		PageStackTests.StartGame();
		short[] ids = { 101, 201, 301, 401, 501 };
		byte[] poses = { 2, 5, 8, 1, 4 };
		Dictionary<long, JUnitDequeInfo> deque = new Dictionary<long, JUnitDequeInfo>();
		for (int i = 0; i < ids.Length; i++)
		{
			JUnitInfo u = new JUnitInfo { m_nUnitUID = 1000 + i, m_sUnitID = ids[i], m_nUnitExp = 3000 };
			Info.jAccountInfo.m_dictUnit.Add(u.m_nUnitUID, u);
			deque.Add(u.m_nUnitUID, new JUnitDequeInfo { m_nUnitUID = u.m_nUnitUID, m_byUnitPosition = poses[i], m_bLeader = i == 0 });
		}
		Info.jAccountInfo.m_dictDequeUnit.Add(0, deque);
		Info.m_byteSelectedParty = 0;
		Info.m_eCurDunType = EDunType.eDunAdv;
		Info.m_sCurSelectedDunID = 1;
		Info.m_eCurSelectedDunDiff = EDunLv.eDUN_EASY;
		Info.jAccountInfo.m_nStoryHistory = 1;	// the story of dungeon 1 was seen: no talk pauses the battle
		PlayerLoop.LoadFirstScene("Battle");
		World w = World.single;
		Assert.True(RunUntil(() => w.state == StateBattle.Battle, 5f));
		new EventKey { key = "toggle_auto", cmds = new[] { "on" } }.Run(Info.pgBattle.transform.Find("MenuTopRight/grpAuto/btnAutoOn"));
		Assert.True(Info.autoSkill);
		return w;
	}

	// Steps frames until done or until that many more seconds of battle time have passed; false on time-out.
	static bool RunUntil(Func<bool> done, float seconds, Action each = null)
	{
		float end = Time.timeSinceLevelLoad + seconds;
		while (!done() && Time.timeSinceLevelLoad < end)
		{
			PlayerLoop.Frame();
			each?.Invoke();
		}
		return done();
	}

	static UnitBattle Unit(World w, short sUnitID)
	{
		return w.listFriendly.First(u => u.infoDicUnit.m_sUnitID == sUnitID);
	}

	static bool Alive(UnitBattle u)
	{
		return u != null && u.state != UnitBattle.State.Die && u.state != UnitBattle.State.Zombie;
	}

	[Fact]
	public void DamageTakesTheAttributeBonusAndTheCritical()
	{
		World w = StartBattle();
		// Rows of xls.AttrBonus for RED, BLUE, GREEN attackers against RED, BLUE, GREEN targets.
		float[,] bonus = { { 1f, 0.75f, 1.5f }, { 1.5f, 1f, 0.75f }, { 0.75f, 1.5f, 1f } };
		UnitBattle[] targets = { Unit(w, 101), Unit(w, 401), Unit(w, 201) };
		foreach (UnitBattle mon in w.listOpponent.Where(u => Alive(u) && u.gameObject.activeSelf))
		{
			mon.criProb = 0f;
			foreach (UnitBattle tar in targets)
			{
				float hp = tar.hp;
				float dmg = w.Damage(mon, tar, null, 1f, Vector3.zero);
				Assert.Equal(mon.atk * bonus[(int)mon.eUnitAttr, (int)tar.eUnitAttr], dmg, 3);
				Assert.Equal(hp - dmg, tar.hp, 3);
			}
		}

		UnitBattle atker = w.listOpponent.First(u => Alive(u) && u.gameObject.activeSelf), red = targets[0];
		atker.criProb = 2f;
		atker.criPwr = 2f;
		float expect = atker.atk * bonus[(int)atker.eUnitAttr, 0] * 2f;
		Assert.Equal(expect, w.Damage(atker, red, null, 1f, Vector3.zero), 3);
		Assert.Contains(Resources.FindObjectsOfTypeAll<FrameDmgLabel>(), l => l.name == "damagelabelcritical" && l.objInfo == red.gameObject);

		// An avoided hit does nothing.
		red.buffVal[(int)EUnitBuffType.eAVOID] = 2f;
		float hpRed = red.hp;
		Assert.Equal(0f, w.Damage(atker, red, null, 1f, Vector3.zero));
		Assert.Equal(hpRed, (float)red.hp);
	}

	[Fact]
	public void SkillsStartOnlyOnceCooledAndCoolAgainAfterUse()
	{
		World w = StartBattle();
		UnitBattle fighter = Unit(w, 201);
		Assert.Equal(2f, fighter.stateSkill[0].coolTime);		// 60 / AtkSpeed 30
		Assert.Equal(10f, fighter.stateSkill[1].coolTime);		// skill 3
		Assert.Equal(18f, fighter.stateSkill[2].coolTime);		// skill 4

		Dictionary<StateSkill, bool> wasStarted = new Dictionary<StateSkill, bool>();
		int skillsUsed = 0;
		RunUntil(() => w.state == StateBattle.Victory || w.state == StateBattle.Fail, 120f, () =>
		{
			foreach (UnitBattle u in w.listFriendly.Concat(w.listOpponent).Where(u => u != null && u.stateSkill != null))
				foreach (StateSkill s in u.stateSkill)
				{
					Assert.InRange((int)s.charged, 0, s.atkNor ? 1 : StateSkill.maxCharge);
					wasStarted.TryGetValue(s, out bool was);
					if (s.started && !was)
					{
						Assert.InRange(s.chargedUsed, 1, StateSkill.maxCharge);
						Assert.True(s.timeStarted - s.timeCoolStart >= s.chargedUsed * s.coolTime - 0.05f, u.name + " started a skill before it cooled");
						if (!s.atkNor && u.friendly)
							skillsUsed++;
					}
					else if (!s.started && was)
					{
						Assert.Equal(0, (int)s.charged);
						Assert.Equal(Time.timeSinceLevelLoad, s.timeCoolStart, 3);
					}
					wasStarted[s] = s.started;
				}
		});
		Assert.True(skillsUsed > 0);
	}

	[Fact]
	public void WaveEndsWhenItsMonstersDieAndTheLastOneWinsTheFight()
	{
		World w = StartBattle();
		List<UnitBattle> first = w.listOpponent.Where(u => u.gameObject.activeSelf).ToList();
		List<UnitBattle> later = w.listOpponent.Except(first).ToList();
		Assert.NotEmpty(first);
		Assert.True(later.All(u => !u.gameObject.activeSelf));

		// The party moves on once the wave is dead: the nearest monster left stands on the front column, those within the
		// grid are shown, the rest stay hidden.
		Assert.True(RunUntil(() => w.state == StateBattle.Moving, 60f));
		Assert.True(first.All(u => !Alive(u)));
		Assert.True(w.active_x > 0);
		Assert.Equal(w.active_x + 5, later.Min(u => u.pos[0] - u.horizon + 1));
		Assert.True(later.All(u => Alive(u) && u.gameObject.activeSelf == (u.pos[0] - u.horizon + 1 <= w.active_x + 7)));
		Assert.Contains(later, u => !u.gameObject.activeSelf);

		Assert.True(RunUntil(() => w.state == StateBattle.Victory || w.state == StateBattle.Fail, 150f));
		Assert.Equal(StateBattle.Victory, w.state);
		Assert.True(later.All(u => !Alive(u)));

		// A party that dies loses the fight.
		w = StartBattle();
		foreach (UnitBattle u in w.listFriendly)
			u.ChangeHP(-u.hpMax);
		Assert.True(RunUntil(() => w.state == StateBattle.Fail, 5f));
	}
}
