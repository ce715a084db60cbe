// The data scene loads every table from src/Resources; each loader family meets a
// malformed row the way its code says; the string table and the ban lists.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using DictSys;
using JDict;
using UnityEngine;
using Xunit;

public class DictTests : IDisposable
{
	/// <summary>
	/// Computed once from this source file's compile-time path: its folder, up two levels, then
	/// src/Resources, so the tables are found whatever folder the tests run from.
	/// </summary>
	static readonly string s_resDir = ResDir();
	readonly TextWriter m_oldOut = Console.Out;
	/// <summary>
	/// A ThreadLog, so Log holds only lines written by the thread that constructed this test
	/// instance.
	/// </summary>
	readonly StringWriter m_log = new ThreadLog();
	/// <summary>
	/// Per-instance scratch folder; every copy LoadBroken makes lives here and goes with the
	/// recursive delete in Dispose.
	/// </summary>
	readonly DirectoryInfo m_tmp = Directory.CreateTempSubdirectory("dicttests");

	/// <summary>
	/// CallerFilePath is filled in by the compiler at the call in s_resDir's initializer with the
	/// path of this source file.
	/// </summary>
	static string ResDir([CallerFilePath] string strFile = "")
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(strFile), "..", "..", "src", "Resources"));
	}

	public DictTests()
	{
		// Every test starts with PlayerLoop pointed at the real resources, whatever an earlier
		// test left behind.
		PlayerLoop.Init(s_resDir);
		// The temp root that LoadBroken later hands to PlayerLoop.Init then holds Strings.txt
		// beside each Dict copy.
		File.Copy(Path.Combine(s_resDir, "Strings.txt"), Path.Combine(m_tmp.FullName, "Strings.txt"));
		// Redirected last, so output from the setup steps above goes to the old writer and not to
		// Log.
		Console.SetOut(m_log);
	}

	public void Dispose()
	{
		// Restored before the folder is deleted, so a failing delete still leaves the console as
		// it was.
		Console.SetOut(m_oldOut);
		m_tmp.Delete(true);
	}

	/// <summary>
	/// The whole capture so far; Contains checks match a line from anywhere earlier in the same
	/// test.
	/// </summary>
	string Log { get { return m_log.ToString(); } }

	// Only the lines that this test's thread writes: the network client's threads may still log
	// the refused request of an earlier in-process test.
	sealed class ThreadLog : StringWriter
	{
		/// <summary>
		/// Set in the field initializer, which runs on the thread that constructs the test class.
		/// </summary>
		readonly int m_nThread = Environment.CurrentManagedThreadId;

		public override void WriteLine(string value)
		{
			if (Environment.CurrentManagedThreadId == m_nThread)
				base.WriteLine(value);
		}
	}

	// Loads from a fresh copy of the Dict tables in which one sheet's data row nRow (1 = first)
	// has strColumn set to strValue, or, with a null column, appears a second time at the end.
	bool LoadBroken(Func<string, bool> load, string strSheet, int nRow, string strColumn, string strValue)
	{
		// A fresh folder name per call, so several LoadBroken calls in one test never share or
		// reuse a copy.
		string strName = "Dict" + Guid.NewGuid().ToString("N");
		string strDir = Directory.CreateDirectory(Path.Combine(m_tmp.FullName, strName)).FullName;
		// Copies every file of the Dict folder, so only the one edited sheet differs from the real
		// tables.
		foreach (string strFile in Directory.GetFiles(Path.Combine(s_resDir, DictUnity.PATH)))
			File.Copy(strFile, Path.Combine(strDir, Path.GetFileName(strFile)));

		string strPath = Path.Combine(strDir, strSheet + ".txt");
		// lines[0] is the header row, so nRow 1 is the first data row and indexes lines directly.
		string[] lines = File.ReadAllLines(strPath);
		if (strColumn == null)
		{
			// Duplicate mode: the chosen row is added again after the last line; e.g. nRow 1 of
			// xls.Unit repeats the first unit, which the tests expect to end in ArgumentException.
			File.AppendAllText(strPath, "\n" + lines[nRow] + "\n");
		}
		else
		{
			string[] cells = lines[nRow].Split('\t');
			// The column is found by its header name; a name not in the header gives index -1 and
			// the assignment throws IndexOutOfRangeException.
			cells[Array.IndexOf(lines[0].Split('\t'), strColumn)] = strValue;
			lines[nRow] = string.Join("\t", cells);
			File.WriteAllLines(strPath, lines);
		}

		// The loader gets only strName, so it reads that folder under the temp root set here.
		PlayerLoop.Init(m_tmp.FullName);
		try
		{
			return load(strName);
		}
		finally
		{
			// Runs even when load throws, so the Throws assertions leave PlayerLoop on the real
			// resources for what follows.
			PlayerLoop.Init(s_resDir);
		}
	}

	[Fact]
	public void DataDict_scene_loads_every_table_without_an_error_line()
	{
		// Nulls DictUnity's private static _instance by reflection before the scene loads, so the
		// DictUnity checked below comes from this load.
		typeof(DictUnity).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Application.LoadLevelAdditive("DataDict");
		DictUnity du = DictUnity.single;

		// Checked before the deliberate missing-folder load below, which does write an error line.
		Assert.DoesNotContain("ERROR", Log);
		// Each listed table must have at least one entry; one empty table fails the test.
		Assert.All(new int[] { du.InfoSkill.m_dicSkill.Count, du.InfoUnit.m_dicUnit.Count, du.InfoUnit.m_dictUnitGrade.Count,
			du.InfoMonster.m_dictMonInfo.Count, du.InfoBuffEffect.m_dicBuffEffect.Count, du.InfoSettings.m_dicRequireLevel.Count,
			du.InfoShop.m_dicShopInfo.Count, du.InfoDungeon.m_dicDungeon.Count, du.InfoDungeon.m_dictTowerDungeonInfo.Count,
			du.InfoItem.m_dicItemInfo.Count, du.InfoReward.dictRewardTypeInfo.Count, du.InfoRandomBox.m_dicRandomBox.Count,
			du.InfoPVP.m_dictPVP.Count, du.InfoAchieve.m_dictAchieve.Count, du.InfoTutorial.m_dicTutoList.Count,
			du.InfoGuild.m_dictGuildInfo.Count, du.InfoTip.m_dicTipList.Count, du.InfoGoogleService.m_dictGSInfo.Count,
			du.InfoStory.m_dicStoryList.Count }, n => Assert.True(n > 0));
		// Verify reports through sBox the box that failed its check, which goes into the failure
		// message.
		short sBox = 0;
		Assert.True(du.InfoRandomBox.Verify(ref sBox), "random box " + sBox + " does not sum to 1");
		// No unit's m_strName may still contain the text UNIT_.
		Assert.All(du.InfoUnit.m_dicUnit.Values, u => Assert.DoesNotContain("UNIT_", u.m_strName));

		// A missing sheet fails the loader with an error line.
		Assert.False(new JDictUnit().LoadInfo("NoSuchFolder"));
		// The missing sheet is reported as folder/sheet name: NoSuchFolder/xls.Unit.
		Assert.Contains("ReadTabTxt: can't find NoSuchFolder/xls.Unit", Log);
	}

	[Fact]
	public void Unit_skill_and_buff_loaders_on_malformed_rows()
	{
		JDictUnit unit = new JDictUnit();
		// Row 2 is bad, so LoadInfo returns false; Assert.Single below shows the first row was
		// kept and loading stopped there.
		Assert.False(LoadBroken(unit.LoadInfo, "xls.Unit", 2, "Attribute", "PINK"));
		Assert.Contains("failed to load unit attribute! : PINK", Log);
		Assert.Single(unit.m_dicUnit);
		Assert.False(LoadBroken(new JDictUnit().LoadInfo, "xls.Unit", 1, "Class", "XX"));
		Assert.Contains("failed to load unit class! : XX", Log);
		// A non-numeric HP is not caught: the FormatException leaves LoadInfo and LoadBroken.
		Assert.Throws<FormatException>(() => LoadBroken(new JDictUnit().LoadInfo, "xls.Unit", 1, "HP", "lots"));
		Assert.Throws<ArgumentException>(() => LoadBroken(new JDictUnit().LoadInfo, "xls.Unit", 1, null, null));

		JDictSkill skill = new JDictSkill();
		// A non-numeric SkillID does not fail the load; the entry is found by the key S1 and its
		// m_iSkillID is 0.
		Assert.True(LoadBroken(skill.LoadInfo, "xls.Skill", 1, "SkillID", "S1"));
		Assert.Equal(0, skill.GetSkillInfo("S1").m_iSkillID);
		// Setting the first MonSkill row's SkillID to 1 makes the skill load throw
		// ArgumentException.
		Assert.Throws<ArgumentException>(() => LoadBroken(new JDictSkill().LoadInfo, "xls.MonSkill", 1, "SkillID", "1"));

		Assert.Throws<FormatException>(() => LoadBroken(new JDictBuffEffect().LoadInfo, "xls.BuffEffect", 1, "Time", "ten"));
	}

	[Fact]
	public void Settings_loader_on_malformed_rows()
	{
		JDictSettings set = new JDictSettings();
		// The two-argument overload takes folder and sheet; a sheet it does not know returns false
		// with the logged line.
		Assert.False(set.LoadInfo(DictUnity.PATH, "xls.Unit"));
		Assert.Contains("File Name not existsed! xls.Unit", Log);
		// isLeft 2 still loads; the first bonus list then has no eRED entry but keeps eBLUE.
		Assert.True(LoadBroken(set.LoadInfo, "xls.AttrBonus", 1, "isLeft", "2"));
		Assert.False(set.m_dicAttrBonueList[0].ContainsKey(EUnitAttr.eRED));
		Assert.True(set.m_dicAttrBonueList[0].ContainsKey(EUnitAttr.eBLUE));
		// 300 is outside the range the GetPVPExp column's parse accepts, so OverflowException
		// escapes the loader.
		Assert.Throws<OverflowException>(() => LoadBroken(new JDictSettings().LoadInfo, "xls.StaticInfo", 1, "GetPVPExp", "300"));
		Assert.Throws<ArgumentException>(() => LoadBroken(new JDictSettings().LoadInfo, "xls.AccountLevel", 1, null, null));
	}

	[Fact]
	public void Item_shop_box_and_reward_loaders_on_malformed_rows()
	{
		JDictItem item = new JDictItem();
		// A bad type on row 2 returns false and, as Single shows, keeps only row 1.
		Assert.False(LoadBroken(item.LoadInfo, "xls.Item", 2, "Type", "2"));
		Assert.Contains("failed to load item type! : 2", Log);
		Assert.Single(item.m_dicItemInfo);
		// A bad RequireType is refused by a false return, not an exception.
		Assert.False(LoadBroken(new JDictShop().LoadInfo, "xls.Shop", 1, "RequireType", "100"));
		Assert.Throws<ArgumentException>(() => LoadBroken(new JDictRandomBox().LoadInfo, "xls.RandomBox", 1, "RewardType_2", "0"));
		// 300 is outside the range PostType's parse accepts.
		Assert.Throws<OverflowException>(() => LoadBroken(new JDictReward().LoadInfo, "xls.RewardType", 1, "PostType", "300"));
	}

	[Fact]
	public void Monster_and_dungeon_loaders_on_malformed_rows()
	{
		JDictMonster mon = new JDictMonster();
		Assert.False(LoadBroken(mon.LoadInfo, "xls.Monster", 2, "Attribute", "PINK"));
		Assert.Contains("failed to load monster attribute! : PINK", Log);
		Assert.Single(mon.m_dictMonInfo);
		mon = new JDictMonster();
		// A skill id of -1 is logged by monster name and dropped, and the load still succeeds;
		// 1001 is the first row's monster.
		Assert.True(LoadBroken(mon.LoadInfo, "xls.Monster", 1, "SkillID0", "-1"));
		Assert.Contains("slime_r Use Invalide skill id(-1)", Log);
		Assert.Empty(mon.m_dictMonInfo[1001].listSkillID);

		JDictDungeon dun = new JDictDungeon();
		// An unknown Background does not fail the load; the dungeon's eAttr falls back to eNONE.
		Assert.True(LoadBroken(dun.LoadInfo, "xls.Dungeon", 1, "Background", "PINK"));
		Assert.Equal(EUnitAttr.eNONE, dun.m_dicDungeon[1].eAttr);
		// Setting the first chapter row's DunID_2 to 1 makes the load throw ArgumentException.
		Assert.Throws<ArgumentException>(() => LoadBroken(new JDictDungeon().LoadInfo, "xls.Chapter", 1, "DunID_2", "1"));
	}

	[Fact]
	public void Progress_loaders_on_malformed_rows()
	{
		Assert.Throws<ArgumentException>(() => LoadBroken(new JDictPVP().LoadInfo, "xls.PVP", 1, null, null));
		Assert.Throws<ArgumentException>(() => LoadBroken(new JDictAchieve().LoadInfo, "xls.Achieve", 1, null, null));
		Assert.Throws<FormatException>(() => LoadBroken(new JDictGuild().LoadInfo, "xls.GuildDonate", 1, "UseGold", "lots"));
		Assert.Throws<ArgumentException>(() => LoadBroken(new JDictGoogleService().LoadInfo, "xls.GoogleAchieve", 1, null, null));
		Assert.Throws<ArgumentException>(() => LoadBroken(new JDictTips().LoadInfo, "xls.LoadingTip", 1, null, null));

		// Repeated task or story rows add steps or talk lines to the first row's entry.
		JDictTuto tuto = new JDictTuto();
		// TutoType 9 on the first row still loads; task 461 then has no steps and is filed under
		// check type 4.
		Assert.True(LoadBroken(tuto.LoadInfo, "xls.Tutorial", 1, "TutoType", "9"));
		Assert.Empty(tuto.m_dicTutoList[461].m_listTuto);
		Assert.Contains((short)461, tuto.m_dicTutoCheckType[(ETutoCheck)4]);
		JDictStory story = new JDictStory();
		Assert.True(LoadBroken(story.LoadInfo, "xls.Story", 1, null, null));
		Assert.Equal(3, story.GetStoryInfo(1).m_listTalk.Count);
	}

	[Fact]
	public void Strings_gives_text_fills_arguments_and_catches_banned_words()
	{
		// UI0346's text takes both arguments; the first lands before a line break, the second
		// after "Reward: ".
		Assert.Equal("A\nReward: B", Strings.GetSTR("UI0346", "A", "B"));
		// An unknown key comes back as itself, and null as the empty string.
		Assert.Equal("NO_SUCH_KEY", Strings.GetSTR("NO_SUCH_KEY"));
		Assert.Equal(string.Empty, Strings.GetSTR(null));
		// Dispatch shows an error reply as GetSTR of its code.
		foreach (JEvtSys.JError eErr in Enum.GetValues(typeof(JEvtSys.JError)))
			Assert.True(eErr == JEvtSys.JError.eFRET_OK || Strings.GetSTR(eErr.ToString()) != eErr.ToString(), eErr + " has no text");

		// The mixed-case word inside a longer name still matches, so the ban check ignores case
		// and finds the word anywhere in the text.
		Assert.True(Strings.IsBanWord("xxAdMiNxx"));
		Assert.False(Strings.IsBanWord("Hero"));
		Assert.True(Strings.IsBanChat("this is a SCAM"));
		// Null chat text counts as not banned.
		Assert.False(Strings.IsBanChat("hello") || Strings.IsBanChat(null));
	}
}
