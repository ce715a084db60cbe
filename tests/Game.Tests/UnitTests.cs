// Unit management in the UnitList scene (DispatcherUnit against the stand-in server) and Info's unit rules.
using System.Linq;
using JClass;
using Xunit;

public class UnitTests
{
	[Fact]
	public void Level_up_uses_the_material_refusals_send_nothing_and_evolution_shows_the_new_unit()
	{
		// A grade 6 unit at upgrade 3 (its next upgrade costs more gold than a new account has), a grade 1 unit,
		// and two green grade 1 units at level 10 +5 (Cora, Ivo) that can evolve together.
		using (GameRun run = new GameRun("GAME_START_UNITS=311:0:3,101,201:2430:5,501:2430:5"))
		{
			const string strList = "PopupUnit{0}/UnitInvenList/UIDragScrollView/UIScrollView/FramePartySlot";
			string strOut = run.Play(GameRun.ToHome.Concat(new[] { "key page_open UnitList",
				"click UIScrollView/FramePartySlot", "key popup_open PopupUnitUpgrade", "click " + string.Format(strList, "Upgrade"),
				"key unit_upgrade", "screen", "escape", "escape", "escape",
				"click PartyList/UnitLineup/slot2", "key popup_open PopupUnitLevelup", "key unit_levelup", "screen", "escape",
				"click " + string.Format(strList, "Levelup"), "key unit_levelup", "wait 2", "escape", "escape", "screen",
				// evolution: one green unit picked on the page, the other in the popup's list; the result popup's
				// material tween starts the mix, which ends on the new unit, and OK closes it
				"click UIScrollView/FramePartySlot", "click MenuControl/btnEvolution", "click " + string.Format(strList, "Evolution"),
				"click EvolutionList/btnEvolution", "wait 5", "screen", "click PopupUnitEvolutionResult/btnConfirm", "screen" }));
			string[] screens = strOut.Split("> screen");
			Assert.Contains("label  \"Not enough gold. Go to the shop?\"", strOut);
			Assert.Contains("label  \"Please choose units to use as material.\"", strOut);
			Assert.DoesNotContain("eUnitUpgrade_REQ", strOut);
			Assert.Single(strOut.Split("[SEND]eUnitGainExp_REQ").Skip(1));
			// The leader (slot 2) took the grade 6 unit's 300 exp: level 4; the material is gone from the list.
			string strScreen = screens[3];
			Assert.Contains("slot2  [key unit_slot_clicked popup_open PopupUnitInfo | 2 ", strScreen);
			Assert.Contains("name  \"Ari\"\n              level  \"Lv 4\"", strScreen);
			Assert.DoesNotContain("Finn", strScreen);
			Assert.Matches("eUnitEvolution_REQ .* eFRET_SUCCESS", run.serverLog);
			Assert.Matches("PopupUnitEvolutionResult  \\[page \\*\\]\n        btnConfirm  \\[key popup_close\\]\n        resultunitInfo\n          unitName  \"\\w+\"", screens[4]);
			Assert.Contains("== screen: UnitList (top: PageUnit)", screens[5]);
			Assert.DoesNotContain("PopupUnitEvolution", screens[5]);
			Assert.DoesNotContain("Lv 10", screens[5]);
		}
	}

	[Fact]
	public void Grow_up_tab_lists_the_copy_and_two_copies_grow_into_one_unit()
	{
		// Two Cora (unit 201 grows into 202): the evolution tab hides the copy, the grow-up tab lists it.
		using (GameRun run = new GameRun("GAME_START_UNITS=201:2430:5,201:2430:5"))
		{
			string strOut = run.Play(GameRun.ToHome.Concat(new[] { "key page_open UnitList", "click UIScrollView/FramePartySlot",
				"click MenuControl/btnEvolution", "click PopupUnitEvolution/ModeGrowup", "screen",
				"click PopupUnitEvolution/UnitInvenList/UIDragScrollView/UIScrollView/FramePartySlot", "click EvolutionList/btnEvolution",
				"wait 5", "click PopupUnitEvolutionResult/btnConfirm", "screen" }));
			string[] screens = strOut.Split("== screen: ");
			Assert.Contains("Change Filter : eEvolution > eGrowup", strOut);
			Assert.Contains("UIScrollView\n              FramePartySlot  [key unit_slot_clicked -1  | -1 -1]\n                name  \"Cora\"\n"
				+ "                level  \"Lv 10\"", screens[1]);
			Assert.Matches("eUnitEvolution_REQ .* eFRET_SUCCESS", run.serverLog);
			Assert.DoesNotContain("Lv 10", screens[2]);
			Assert.Equal(3, screens[2].Split("name  \"Cora\"").Length - 1);
		}
	}

	static long AddUnit(short sUnitID, int nExp, byte byUpgLv, byte byOverLimit)
	{
		JUnitInfo jUnit = new JUnitInfo { m_nUnitUID = 2000 + Info.jAccountInfo.m_dictUnit.Count, m_sUnitID = sUnitID, m_nUnitExp = nExp, m_byUpgLv = byUpgLv, m_byOverLimit = byOverLimit };
		Info.jAccountInfo.m_dictUnit.Add(jUnit.m_nUnitUID, jUnit);
		return jUnit.m_nUnitUID;
	}

	[Fact]
	public void Level_from_exp_max_level_by_grade_and_the_growth_checks()
	{
		PageStackTests.StartGame();
		// xls.UnitLevel: a level ends at its RequireExp; xls.UnitGrade: grade 1 stops at level 10, grade 6 at 35.
		Assert.Equal(new[] { 1, 1, 2, 9, 10, 10, 11 }, new[] { JData.UnitGetLevel((byte)1, 0), JData.UnitGetLevel((byte)1, 29), JData.UnitGetLevel((byte)1, 30),
			JData.UnitGetLevel((byte)1, 2429), JData.UnitGetLevel((byte)1, 2430), JData.UnitGetLevel((byte)1, 99999), JData.UnitGetLevel((byte)2, 3000) });
		Assert.Equal(new byte[] { 10, 35, 1 }, new[] { JData.Unit.GetMaxUnitLv(1), JData.Unit.GetMaxUnitLv(6), JData.Unit.GetMaxUnitLv(9) });

		int nAll = EChkFlag.Levelup | EChkFlag.Upgrade | EChkFlag.Evolution | EChkFlag.Overlimit;
		long nNew = AddUnit(101, 0, 4, 0), nTop = AddUnit(101, 2430, 5, 0), nOver = AddUnit(103, 0, 5, 1), nLast = AddUnit(311, 99999, 10, 3);
		Assert.Equal(EChkFlag.Levelup | EChkFlag.Upgrade, Info.UnitCheckEnable(nNew, nAll));
		Assert.Equal(EChkFlag.Evolution, Info.UnitCheckEnable(nTop, nAll));
		Assert.Equal(EChkFlag.Levelup | EChkFlag.Upgrade, Info.UnitCheckEnable(nOver, nAll));
		Assert.Equal(0, Info.UnitCheckEnable(nLast, nAll));
		Assert.Equal(0, Info.UnitCheckEnable(-1, nAll));
		Assert.Equal(new[] { false, true, false }, new[] { Info.CheckEvolution(nNew), Info.CheckEvolution(nTop), Info.CheckEvolution(nLast) });
	}

	// The sell-by-grade popup's grade list opens on its button and a second click closes it; grade 3
	// sells the units of grades 1-3 outside the party, grade 4 (Bram) stays, and Home's gold rises by the sale.
	[Fact]
	public void Units_up_to_a_picked_grade_are_sold()
	{
		using (GameRun run = new GameRun("GAME_START_UNITS=901,102,103,111"))
		{
			string strOut = run.Play(GameRun.ToHome.Concat(new[] { "key page_open UnitList", "key unit_sell_by_grade_open",
				"click btnGradeSelect", "click btnGradeSelect", "click panelGrade/grade3", "click btnGradeSelect", "click panelGrade/grade3",
				"click btnSellByGrade", "screen", "click btnYES", "screen", "escape", "screen", "escape", "screen" }));
			string[] screens = strOut.Split("> screen");
			Assert.Contains("! no active object panelGrade/grade3", strOut);
			Assert.Contains("label  \"Sell units up to Grade 1 ~ Grade 3?\"", screens[1]);
			Assert.Contains("label  \"Unit sold for 350 gold.\"", screens[2]);
			Assert.Contains("Units\\n[0088ff] (6/50)", screens[3]);
			Assert.Contains("name  \"Bram\"", screens[3]);
			Assert.DoesNotContain("Training Doll", screens[3]);
			Assert.Contains("Gold  [key shop_open | 2]\n          Label  \"10350\"", screens[4]);
		}
	}
}
