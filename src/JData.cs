/*
 * Serves as a static front door to the game's loaded data tables, which are reached through
 * DictSys.DictUnity.single, and builds display text and computed values on top of them. Level
 * lookups start from a unit UID and pass down through overloads that finish with the unit grade,
 * its maximum level and the experience. Skill, item and buff descriptions are built from
 * dictionary entries, animation events from ContainerSys.EventContainer and localized strings from
 * Strings.GetSTR. Skill range marking fills a flat grid of MAX_POS_SIZE cells. Achievement
 * progress is read from the account, PlayerPrefs counters or caller values and sent to
 * AndroidGooglePlus.Obj.
 */
using UnityEngine;
using System.Collections.Generic;

public class JData
{
    /// <summary>
    /// Every table accessor in this block reads DictSys.DictUnity.single again on each call and
    /// caches nothing, so it returns whatever table is loaded at that moment.
    /// </summary>
    public static JDict.JDictSkill Skill
    {
        get { return DictSys.DictUnity.single.InfoSkill; }
    }

    public static JDict.JDictUnit Unit
    {
        get { return DictSys.DictUnity.single.InfoUnit; }
    }

    public static JDict.JDictMonster Monster
    {
        get { return DictSys.DictUnity.single.InfoMonster; }
    }

    public static JDict.JDictBuffEffect BuffEffect
    {
        get { return DictSys.DictUnity.single.InfoBuffEffect; }
    }

    public static JDict.JDictSettings Settings
    {
        get { return DictSys.DictUnity.single.InfoSettings; }
    }

    public static JDict.JDictStaticInfo Statics
    {
        // Unlike the other accessors, this one reaches its table through the Settings table's
        // m_jDictStaticInfo field, so it depends on Settings being loaded.
        get { return DictSys.DictUnity.single.InfoSettings.m_jDictStaticInfo; }
    }

    public static JDict.JDictShop Shop
    {
        get { return DictSys.DictUnity.single.InfoShop; }
    }

    public static JDict.JDictDungeon Dungeon
    {
        get { return DictSys.DictUnity.single.InfoDungeon; }
    }

    public static JDict.JDictItem Item
    {
        get { return DictSys.DictUnity.single.InfoItem; }
    }

    public static JDict.JDictBoss Boss
    {
        get { return DictSys.DictUnity.single.InfoBoss; }
    }

    public static JDict.JDictReward Reward
    {
        get { return DictSys.DictUnity.single.InfoReward; }
    }

    public static JDict.JDictPVP PVP
    {
        get { return DictSys.DictUnity.single.InfoPVP; }
    }

    public static JDict.JDictAchieve Achieve
    {
        get { return DictSys.DictUnity.single.InfoAchieve; }
    }

    public static JDict.JDictTuto Tuto
    {
        get { return DictSys.DictUnity.single.InfoTutorial; }
    }

    public static JDict.JDictGuild Guild
    {
        get { return DictSys.DictUnity.single.InfoGuild; }
    }

    public static JDict.JDictTips Tips
    {
        get { return DictSys.DictUnity.single.InfoTip; }
    }

    public static JDict.JDictGoogleService GoogleService
    {
        get { return DictSys.DictUnity.single.InfoGoogleService; }
    }

    public static JDict.JDictStory Story
    {
        get { return DictSys.DictUnity.single.InfoStory; }
    }

    public static JDict.JDictWorldBoss WorldBoss
    {
        get { return DictSys.DictUnity.single.InfoWorldBoss; }
    }

    #region Dictionary Pointer
    /// <summary>
    /// These accessors return the live dictionary objects held by the tables rather than copies, so
    /// any change made through them changes the shared table data.
    /// </summary>
    public static Dictionary<string, JDict.JDictSkillInfo> SkillList
    {
        get { return Skill.m_dicSkill; }
    }

    public static Dictionary<short, JDict.JDictUnitInfo> UnitList
    {
        get { return Unit.m_dicUnit; }
    }

    public static Dictionary<byte, JDict.JDictUnitGradeInfo> UnitGradeList
    {
        get { return Unit.m_dictUnitGrade; }
    }

    public static Dictionary<short, JDict.JDictMonsterInfo> MonsterList
    {
        get { return Monster.m_dictMonInfo; }
    }

    public static Dictionary<string, JDict.JDictBuffEffectInfo> BuffList
    {
        get { return BuffEffect.m_dicBuffEffect; }
    }

    public static Dictionary<int, JDict.JDictLevelInfo> SettingsAccountLv
    {
        get { return Settings.m_dicRequireLevel; }
    }

    public static Dictionary<int, JDict.JDictUnitLevelInfo> SettingsUnitLv
    {
        get { return Settings.m_dicUnitRequireLevel; }
    }

    public static Dictionary<string, JDict.JDictShopInfo> ShopList
    {
        get { return Shop.m_dicShopInfo; }
    }

    public static Dictionary<short, JDict.JDictDungeonInfo> DungeonList
    {
        get { return Dungeon.m_dicDungeon; }
    }

    public static Dictionary<short, JDict.JDictItemInfo> ItemList
    {
        get { return Item.m_dicItemInfo; }
    }

    public static Dictionary<byte, JDict.JDictItemGradeInfo> ItemGrade
    {
        get { return Item.m_dicItemGradeInfo; }
    }
    #endregion

    #region Config Value
    public static int MAX_UNIT_INVEN
    {
        // The limit is stored as a byte on the current account and widened to int, so it always
        // falls between 0 and 255.
        get { return Info.jAccountInfo.m_byUnitLimitCount; }
    }

    public static int MAX_ITEM_INVEN
    {
        get { return Info.jAccountInfo.m_byItemLimitCount; }
    }
    #endregion

    #region Func Data
    // Data를 넘겨받아 정보를 조회하는 경우,
    // Data 정보도 정확한 정보를 열람하기 위해 User/Data의 Map을 함께 열람하여 확인해야합니다.

    // data (레벨업에 추가되는 경험치 량)
    // user (현재 모든 유닛의 경험치 량)
    public static int UnitGetLevel(long nUnitUID)
    {
        JClass.JUnitInfo jUnit;
        // An unknown UID gives level 0. This marks "no such unit" and differs from the 1 returned
        // further down the chain when the unit ID is missing from the dictionary.
        if (!Info.UnitGetInfo(nUnitUID, out jUnit))
        {
            return 0;
        }

        return JData.UnitGetLevel(jUnit);
    }

    // data - max level
    // user - exp, grade, id
    public static int UnitGetLevel(JClass.JUnitInfo jUnit)
    {
        // A null unit also yields 0, which matches the failed-lookup result of the UID overload.
        if (jUnit == null)
            return 0;

        // The unit ID and experience are narrowed to short and int here. The rest of the chain
        // only ever works with these two values.
        return UnitGetLevel((short)jUnit.m_sUnitID, (int)jUnit.m_nUnitExp);
    }

    // data
    public static int UnitGetLevel(short sUnitID, int nExp)
    {
        JDict.JDictUnitInfo jUnitInfo = JData.Unit.GetUnitInfo(sUnitID);
        // A unit ID with no dictionary entry falls back to level 1, so a unit that exists shows
        // the lowest level rather than 0.
        if( jUnitInfo == null )
        {
            return 1;
        }

        return JData.UnitGetLevel(jUnitInfo.m_byGrade, nExp);
    }

    // data
    public static int UnitGetLevel(byte byGrade, int nExp)
    {
        // The unit's grade picks the maximum level through Unit.GetMaxUnitLv, and
        // Settings.GetUnitLv turns the experience into a level under that cap. Two units with the
        // same experience can therefore show different levels when their grades differ.
        return JData.Settings.GetUnitLv(JData.Unit.GetMaxUnitLv(byGrade), nExp);
    }

    #endregion

    #region Get Dictionary Info
    public static JDict.JDictSkillInfo GetSkillInfo(string id)
    {
        // TryGetValue leaves data at null on a miss. This lookup and the similar ones below return
        // null for unknown IDs instead of throwing.
        JDict.JDictSkillInfo data = null;
        Skill.m_dicSkill.TryGetValue(id, out data);
        return data;
    }

    public static JDict.JDictUnitInfo GetUnitInfo(short id)
    {
        JDict.JDictUnitInfo data = null;
        Unit.m_dicUnit.TryGetValue(id, out data);
        return data;
    }

    public static JDict.JDictUnitLeaderSkillInfo GetLeaderSkillInfo(short id)
    {
        JDict.JDictUnitLeaderSkillInfo data = null;
        Unit.m_dictUnitLeaderSkill.TryGetValue(id, out data);
        return data;
    }

    public static JDict.JDictBuffEffectInfo GetEffectInfo(string id)
    {
        JDict.JDictBuffEffectInfo data = null;
        BuffEffect.m_dicBuffEffect.TryGetValue(id, out data);
        return data;
    }

    public static short GetBossID(short sSelDunID)
    {
        // The boss is chosen by the current dungeon type in Info. Adventure and tower dungeons ask
        // the Dungeon table with the selected dungeon ID, while boss dungeons ignore sSelDunID and
        // use the currently selected boss UID.
        if (Info.m_eCurDunType == JDict.EDunType.eDunAdv)
        {
            return Dungeon.GetBossID(sSelDunID);
        }
        else if (Info.m_eCurDunType == JDict.EDunType.eDunBoss)
        {
            // A null or empty boss list falls through to the error log below rather than returning
            // from this branch.
            if (Info.m_dicBossList != null && Info.m_dicBossList.Count > 0)
                return (short)Info.m_dicBossList[Info.m_nCurSelectedBossUID].m_sMonsterID;
        }
        else if (Info.m_eCurDunType == JDict.EDunType.eDunTower)
        {
            return Dungeon.GetTowerBossID(sSelDunID);
        }

        // Any other dungeon type, or a boss dungeon with no boss list, logs an error and returns
        // -1 as the "not found" value.
        Debug.LogError("Cannot found bossID " + Info.m_eCurDunType + " " + sSelDunID);
        return -1;
    }
    #endregion

    #region StringFormat
    public static string GetEffectValDesc(int nType, float fValue)
    {
        // Rate-type stats are shown as a percentage and the others as a rounded whole number. Both
        // drop the sign, which GetEffectDesc supplies separately. For example, a rate of -0.155
        // becomes "15.5%", and a flat value of 12.6 becomes "13".
        if (Stat.IsBuffRate[nType])
            return Mathf.Abs(fValue * 100f).ToString("0.##") + "%";
        else
            return Mathf.Abs(fValue).ToString("0");
    }
#pragma warning disable
    public static string GetEffectDesc(JDict.JDictEffective jEffective)
    {
        // A DeBuffReturn effect whose value is below -10000 gets a fixed text instead of a number.
        // GetSkillDesc checks the same condition so that it does not print a duration for it.
        if (jEffective.m_nType == (int)Stat.eBuff.DeBuffReturn && jEffective.m_fValue < -10000f)
            return Strings.GetSTR("UI0169");

        string strVal = GetEffectValDesc(jEffective.m_nType, jEffective.m_fValue);
        // A value of zero counts as positive and takes the first sign string.
        string strSign = (jEffective.m_fValue >= 0f) ? Strings.GetSTR("UI0147") : Strings.GetSTR("UI0148");
        // The stat type indexes Stat.BuffDesc to get the format key. That key is filled with the
        // absolute value text and the sign string.
        return Strings.GetSTR(Stat.BuffDesc[(int)jEffective.m_nType], strVal, strSign);
    }
#pragma warning restore

    public static string GetItemDesc(JClass.JItemInfo jItemInfo)
    {
        // A null item and an unknown item ID each get a plain fallback text, so the caller always
        // receives a string.
        if (jItemInfo == null)
            return "Unknown Item";

        JDict.JDictItemInfo jDictItemInfo = JData.Item.GetItemInfo((short)jItemInfo.m_sItemID);
        if (jDictItemInfo == null)
            return "Unknown Item ID(" + jItemInfo.m_sItemID + ")";

        JDict.JDictEffective jEffective1 = new JDict.JDictEffective();
        jEffective1.m_nType = jDictItemInfo.m_jEffect1.m_nType;
        // The stored raw value is scaled by CalcItemAbility using the item's grade and upgrade
        // level. The description therefore shows the effective stat and not the raw value.
        jEffective1.m_fValue = (float)JData.Item.CalcItemAbility(jEffective1.m_nType, (float)jItemInfo.m_fValue1, jDictItemInfo.m_byGrade, (byte)jItemInfo.m_byUpgLv);

        JDict.JDictEffective jEffective2 = new JDict.JDictEffective();
        jEffective2.m_nType = jDictItemInfo.m_jEffect2.m_nType;
        jEffective2.m_fValue = (float)JData.Item.CalcItemAbility(jEffective2.m_nType, (float)jItemInfo.m_fValue2, jDictItemInfo.m_byGrade, (byte)jItemInfo.m_byUpgLv);

        // Both effects are always printed and joined by a newline, even when the second effect's
        // type or value is empty.
        return GetEffectDesc(jEffective1) + "\n" + GetEffectDesc(jEffective2);
    }

    // Get skill description
    public static string GetSkillDesc(string idSkill)
    {
        // An unknown skill ID gives a null info that is passed straight on to the overload below.
        return JData.GetSkillDesc(GetSkillInfo(idSkill));
    }

    public static string GetSkillDesc(JDict.JDictSkillInfo info)
    {
        string desc = string.Empty;
        // The skill's animation event decides the targeting and buff text. Without an event, the
        // method returns a fixed text before anything else is built.
        ContainerSys.AniEvent aniEvent = ContainerSys.EventContainer.single.GetAniEvents(info.m_strEvtName);
        if (aniEvent == null)
            return "Unknown Skill";

        // The text uses bracketed hex colour tags, and "[-]" ends the colour just opened, so the
        // cooldown value is coloured inside the grey line.
        desc += "[ffffff]\"" + info.m_strSkillName + "\"\n";
        desc += ("[aaaaaa]" + Strings.GetSTR("UI0246", "[ffff00]" + info.m_fCoolTime + "[-]") + "\n");

        desc += "[aaaaaa]" + Strings.GetSTR("UI0157") + " ";

        // One colour marks skills that target allies or use FeedBack targeting, and another marks
        // skills that hit opponents.
        if (!aniEvent.opponent || (aniEvent.auto_target == Stat.AutoTargeting.FeedBack))
            desc += "[ccff99]";
        else
            desc += "[ffcc99]";

        // The targeting branches are checked in order. FeedBack wins over manual targeting, and
        // manual targeting wins over every automatic mode. An automatic mode not listed here adds
        // no targeting text.
        if (aniEvent.auto_target == Stat.AutoTargeting.FeedBack)
        {
            desc += Strings.GetSTR("UI0160");
        }
        else if (aniEvent.manualTargeting)    // 수동대상선택
        {
            desc += Strings.GetSTR("UI0163");
        }
        else if (aniEvent.auto_target == Stat.AutoTargeting.All)
        {
            if (aniEvent.target_filter == Stat.TargetFilter.SameAttr)
                desc += Strings.GetSTR("UI0167");
            else
                desc += Strings.GetSTR("UI0161");
        }
		else if (aniEvent.auto_target == Stat.AutoTargeting.HighAtker)
        {
            desc += Strings.GetSTR("UI0166");
        }
        else if (aniEvent.auto_target == Stat.AutoTargeting.LowHP)
        {
            desc += Strings.GetSTR("UI0165");
        }
        else if (aniEvent.auto_target == Stat.AutoTargeting.Rand)
        {
            desc += Strings.GetSTR("UI0162");
        }
        else if (aniEvent.auto_target == Stat.AutoTargeting.Center)
        {
            // Center targeting whose target list covers at least every grid position is described
            // with the same text as whole-side targeting.
            if (aniEvent.listTarget.Count >= JConstant.MAX_POS_SIZE)
                desc += Strings.GetSTR("UI0161");
            else
                desc += Strings.GetSTR("UI0164");
        }

        // FeedBack targeting gets no side text, because its colour and wording already describe
        // it.
        if (aniEvent.auto_target != Stat.AutoTargeting.FeedBack)
            desc += " " + Strings.GetSTR(aniEvent.opponent ? "UI0158" : "UI0159");

        // Each section added from here on ends with "\n", so the text always ends with a newline,
        // which is removed before returning.
        desc += "\n";

        // 데미지 스킬
        if ((float)info.m_fAtkPower > 0f)
        {
            // 선택스킬은 연출시 범위용?
            int[] target;
            // The range text is added only when GetSkillRange marks more than one grid cell. The
            // returned grid itself is not used here.
            bool bValidRange = GetSkillRange(info, out target);
            if (bValidRange)
            {
                // Center and All skills skip this extra string, because their targeting line
                // already names the area.
                if (aniEvent.auto_target != Stat.AutoTargeting.Center
                    && aniEvent.auto_target != Stat.AutoTargeting.All)
                    desc += Strings.GetSTR("UI0717");

                if (aniEvent.perUnit)
                {                       
                    desc += "[ffff00]" + Strings.GetSTR("UI0179") + " ";
                }
                else
                {                    
                    desc += "[ffff00]" + Strings.GetSTR("UI0178") + " ";
                }
            }

            // The attack power is shown as a truncated percentage. For example, 1.5 becomes "150".
            desc += ("[aaaaaa]" + Strings.GetSTR("UI0152", "[ffff00]" + ((int)((float)info.m_fAtkPower * 100f)).ToString() + "[-]") + "\n");
        }

        // 대상용
        JDict.JDictBuffEffectInfo effect;
        // bFirst makes sure the buff colour tag is written once, before whichever buff section
        // comes first.
        bool bFirst = true;
        if (aniEvent.idBuffTarget.Length > 0)
        {
            string name = aniEvent.idBuffTarget;
            // The special event value "use_dict" means the buff ID is taken from the skill's own
            // dictionary entry and not from the event.
            if (name == "use_dict")
                name = info.m_strBuffID;

            effect = GetEffectInfo(name);
            if (effect != null)
            {
                if (effect.listEffectiveness.Count > 0)
                {
                    // The shown duration is the base time plus every DurationUP effect in the same
                    // buff, truncated to a whole number. For example, 5 plus 2.5 is shown as "7".
                    float fBuffLength = (float)effect.m_fTimeLength;
                    foreach (JDict.JDictEffective jEffective in effect.listEffectiveness)
                    {
                        if (jEffective.m_nType == (int)Stat.eBuff.DurationUP)
                            fBuffLength += (float)jEffective.m_fValue;
                    }

                    if (bFirst)
                    {
                        desc += "[99ccff]";
                        bFirst = false;
                    }

                    // The target buff line always uses the multi-target wording, while the self
                    // buff below chooses its wording by target count.
                    desc += Strings.GetSTR("UI0149", ((int)fBuffLength).ToString()) + " " + Strings.GetSTR("UI0151") + "\n";
                    foreach (JDict.JDictEffective jEffective in effect.listEffectiveness)
                    {
                        desc += " -" + GetEffectDesc(jEffective) + "\n";
                    }
                }
            }
        }

        // 시전자용
        if (aniEvent.idBuffMe.Length > 0)
        {
            string name = aniEvent.idBuffMe;
            if (name == "use_dict")
                name = info.m_strBuffID;

            effect = GetEffectInfo(name);
            if (effect != null)
            {
                if (effect.listEffectiveness.Count > 0)
                {
                    if (bFirst)
                    {
                        desc += "[99ccff]";
                        bFirst = false;
                    }

                    // This repeats GetEffectDesc's special DeBuffReturn case, so such a self buff
                    // prints no duration. Unlike the target buff, the duration here does not add
                    // DurationUP effects.
                    if (effect.listEffectiveness.Count > 0 && effect.listEffectiveness[0].m_nType == (int)Stat.eBuff.DeBuffReturn && effect.listEffectiveness[0].m_fValue < -10000f)
                    {
                    }
                    else
                        desc += Strings.GetSTR("UI0149", ((int)effect.m_fTimeLength).ToString()) + " ";
                    // A target list with more than one entry selects the multi-target wording. One
                    // entry or none selects the single wording.
                    desc += Strings.GetSTR(aniEvent.listTarget.Count > 1 ? "UI0151" : "UI0150") + "\n";
                    foreach (JDict.JDictEffective jEffective in effect.listEffectiveness)
                    {
                        desc += " -" + GetEffectDesc(jEffective) + "\n";
                    }
                }
            }
        }

        // This removes the trailing newline that the last section added. The string cannot be
        // empty here, because the targeting line always ends in "\n".
        desc = desc.Remove(desc.Length - 1);
        return desc;
    }

    public static bool GetNextChapter(short sDunID, bool bMoveLeft, out JDict.JDictDunChapterInfo nextChapter)
    {
        // The chapter is looked up from Info.m_sCurSelectedDunID. The sDunID argument is not read.
        // A failed lookup returns false with nextChapter set to null.
        nextChapter = null;
        JDict.JDictDunChapterInfo curChapter = new JDict.JDictDunChapterInfo();
        if (!JData.Dungeon.GetChapterInfo(Info.m_sCurSelectedDunID, out curChapter))
            return false;

        JDict.EDunChapter chapterType = JDict.EDunChapter.eDUN_CHAP1;

        // Chapters wrap around the range CHAP1 to CHAP3. Moving left from CHAP1 goes to CHAP3, and
        // moving right from CHAP3 goes to CHAP1. Any other chapter steps by one through enum
        // arithmetic.
        if (bMoveLeft)
        {
            if (curChapter.m_jDictChapterBase.m_eChapter == JDict.EDunChapter.eDUN_CHAP1)
                chapterType = JDict.EDunChapter.eDUN_CHAP3;
            else
                chapterType = curChapter.m_jDictChapterBase.m_eChapter - 1;
        }
        else
        {
            if (curChapter.m_jDictChapterBase.m_eChapter == JDict.EDunChapter.eDUN_CHAP3)
                chapterType = JDict.EDunChapter.eDUN_CHAP1;
            else
                chapterType = curChapter.m_jDictChapterBase.m_eChapter + 1;
        }

        // The result reports whether the neighbouring chapter exists in the chapter table. When it
        // does not, nextChapter is left null.
        return JData.Dungeon.m_dictDunChapterInfo.TryGetValue(chapterType, out nextChapter);
    }

    public JDict.JDictDungeonInfo GetDungeonInfo(short id)
    {
        // Unlike the other lookups here, this method and GetDunLvInfo are instance methods. They
        // still read only the static Dungeon table.
        JDict.JDictDungeonInfo data = null;
        JData.Dungeon.m_dicDungeon.TryGetValue(id, out data);
        return data;
    }

    public JDict.JDictDunLvInfo GetDunLvInfo(short idDungeon, JDict.EDunLv lv)
    {
        // A missing dungeon and a missing difficulty entry both give null, so callers cannot tell
        // the two cases apart.
        JDict.JDictDungeonInfo data = GetDungeonInfo(idDungeon);
        if (data == null)
            return null;

        JDict.JDictDunLvInfo dunLev = null;
        data.m_dictDunLvInfo.TryGetValue(lv, out dunLev);
        return dunLev;
    }

    public static string GetDiffStr(JDict.EDunLv eDiff)
    {
        // Any difficulty without a case, including values outside the enum, shows "-".
        switch (eDiff)
        {
            case JDict.EDunLv.eDUN_EASY: { return Strings.GetSTR("UI0125"); }
            case JDict.EDunLv.eDUN_NORMAL: { return Strings.GetSTR("UI0126"); }
            case JDict.EDunLv.eDUN_DIFFICULT: { return Strings.GetSTR("UI0127"); }
            case JDict.EDunLv.eDUN_VERYDIFFICULT: { return Strings.GetSTR("UI0128"); }
            default: { return "-"; }
        }
    }

    public static bool GetSkillRange(JDict.JDictSkillInfo info, out int[] valide)
    {
        // The grid is always allocated and zeroed before any early return, so callers receive an
        // array even when the result is false.
        valide = new int[JConstant.MAX_POS_SIZE];
        for (int i = 0; i < JConstant.MAX_POS_SIZE; i++)
            valide[i] = 0;

        // 액션 범위
        ContainerSys.AniEvent ev = ContainerSys.EventContainer.single.GetAniEvents(info.m_strEvtName);
        if (ev == null)
            return false;
        // Skills with any target filter are never drawn as a range.
        if (ev.target_filter != Stat.TargetFilter.None)
            return false;

        // 공유 대상인 경우, 한명이 아니면 가능함
        bool need_check_add_range = false;
        // For any mode except Center, fewer than two targets means there is nothing to outline.
        // Modes that pass this check also give a bonus mark to their own target cell further down.
        if (ev.auto_target != Stat.AutoTargeting.Center)
        {
            if (ev.listTarget.Count < 2)
                return false;

            need_check_add_range = true;
        }

		// 전체공격기
		if (ev.auto_target == Stat.AutoTargeting.All)   // ALL == EQUAL OR MULTIYPLE TARGET
		{
			// All-target skills mark every cell and return here without any offset or scale
			// checks. They still need two targets to get past the check above.
			for (int i = 0; i < JConstant.MAX_POS_SIZE; i++)
				valide[i] = 1;

			return true;
		}

        // 대상이 1개이면 보여줄 필요가 없어서
        if (ev.listTarget.Count == 1)
            return false;

        // 포지션 오프셋
        int col_add_range = 0;
        // Rows are always shifted down by one. Columns get their shift computed below.
        int row_add_range = 1;

        // 셀프공격 계산 (상대편일때만)
        if (ev.auto_target != Stat.AutoTargeting.Rand)
        {
            // The column shift starts at 1 and grows until every target column, mirrored for
            // opponents, lands at 0 or more. For example, with targets at columns -2 and 0, the
            // first gives -2+1=-1, so the shift becomes 2, and the second then lands at 2. Rand
            // targeting keeps a shift of 0.
            col_add_range = 1;
            foreach (int[] data in ev.listTarget)
            {
                int col = ev.opponent ? -data[0] : data[0];
                int coltoRange = col + col_add_range;
                if (coltoRange < 0)
                    col_add_range -= coltoRange;
            }
        }

        // 스킬 조건임 20% 이상(?)아니면 범위에서 제외
        float min = 999f;
        // Skill IDs below 1000 allow target scales up to 1. Other skills use 999, which in
        // practice keeps every target.
        if (info.m_iSkillID < 1000)  // 유닛이면 범위에 보여줘야함 (로컬이면)
            min = 1f;

        int idx_target = -1;
        foreach (int[] data in ev.listTarget)
        {
            ++idx_target;

            // Targets listed in listTargetNotUsed are skipped, but idx_target still counts them,
            // so the indexes stay aligned with dicTargetByScale.
            if (ev.listTargetNotUsed.Contains(idx_target))
                continue;

            // 범위표시하는 스킬의 조건이 부족하면 안함.
            float val = 0f;
            // A target with no scale entry reads 0 and is never skipped. A scale of 1.5 on a skill
            // with an ID below 1000 is skipped.
            ev.dicTargetByScale.TryGetValue(idx_target, out val);
            if( min < val  )
                continue;

            // 범위 핀포인트
            int col = ev.opponent ? -data[0] : data[0];
            int row = data[1];

            // Opponent targets are mirrored before the shifts are applied. Cells that end up
            // outside the column or row limits are dropped, not clamped.
            col = col + col_add_range;
            row = row + row_add_range;

            if (col < 0 || col > (JConstant.MAX_COL_SIZE - 1)
                || row < 0 || row > (JConstant.MAX_ROW_SIZE - 1))
                continue;

            // The flat cell index is the column times MAX_COL_SIZE plus the row.
            valide[(col * JConstant.MAX_COL_SIZE) + row] = 1;

            // 본인공격의 경우 우선
            if (need_check_add_range)
            {
                // A target at mirrored column 0 and raw row 0 counts as the caster's own cell and
                // is raised to 2. The count below treats any value of 1 or more as a single marked
                // cell.
                if (col - col_add_range == 0 && data[1] == 0)
                    valide[(col * JConstant.MAX_COL_SIZE) + row]++;
            }
        }

        // The method reports a usable range only when at least two distinct cells are marked. A
        // single marked cell returns false even though the grid is filled.
        int inScope = 0;
        foreach (int val in valide)
        {
            if (val < 1)
                continue;

            inScope++;
        }

        return (inScope > 1);
    }

    public static JDict.JDictMonsterInfo GetMonster(short id)
    {
        JDict.JDictMonsterInfo data = null;
        JData.Monster.m_dictMonInfo.TryGetValue(id, out data);
        return data;
    }

    // 재화 타입 스트링 이름 가져오기
    public static string GetMoneyTypeSpriteName(JClass.EMoneyType eType)
    {
        string strName = string.Empty;

        // Index 0 of the money type table holds the sprite name. Types with no case give null, and
        // some types map to an empty string.
        strName = GetMoneyTypeInfo(eType, 0);

        return strName;
    }

    // 재화 타입명 텍스트 가져오기
    public static string GetMoneyTypeText(JClass.EMoneyType eType)
    {
        string strName = string.Empty;

        // Index 1 holds the string key. It is resolved here into localized text.
        strName = Strings.GetSTR(GetMoneyTypeInfo(eType, 1));

        return strName;
    }

    // PVP 등급 이미지 네임 받아오기
    public static string GetPVPGradeTextureName(short sPoint)
    {
        return GetPVPGradeTextureName(JData.PVP.GetPVPGrade(sPoint));
    }

    public static string GetPVPGradeTextureName(byte byGrade)
    {
        // A byte cannot be negative, so this branch catches only grade 0, which reuses grade 1's
        // image. For example, grade 3 gives "Icon_PVPGrade3".
        if (byGrade <= 0)
        {
            // 등급 처리, 실버 이미지로 처리
            return "Icon_PVPGrade1";
        }
        else
        {
            return "Icon_PVPGrade" + byGrade;
        }
    }

    // 재화 타입별 정보 가져오기
    private static string GetMoneyTypeInfo(JClass.EMoneyType eType, int nIdx)
    {
        // The pair is rebuilt on every call. Types without a case keep both entries null, and only
        // index 0 or 1 can be read.
        string[] strInfo = new string[2];

        switch (eType)
        {
            case JClass.EMoneyType.eGold: { strInfo[0] = "goldcoin"; strInfo[1] = "UI0355"; } break;
            case JClass.EMoneyType.eCubic: { strInfo[0] = "juwel"; strInfo[1] = "UI0356"; } break;
            case JClass.EMoneyType.eAdvCompass: { strInfo[0] = "goldkey"; strInfo[1] = "UI0357"; } break;
            case JClass.EMoneyType.eBossCompass: { strInfo[0] = "redkey"; strInfo[1] = "UI0358"; } break;
            case JClass.EMoneyType.eDimCompass: { strInfo[0] = "greenkey"; strInfo[1] = "UI0359"; } break;
            case JClass.EMoneyType.eUnitCoupon:
			case JClass.EMoneyType.eUnitCounpon_1:
			case JClass.EMoneyType.eUnitCounpon_2:
			case JClass.EMoneyType.eUnitCounpon_3:
			case JClass.EMoneyType.eUnitCounpon_4:
			case JClass.EMoneyType.eUnitCounpon_5:
			case JClass.EMoneyType.eUnitCounpon_6:
			case JClass.EMoneyType.eUnitCounpon_1_3:
			case JClass.EMoneyType.eUnitCounpon_2_4:
			case JClass.EMoneyType.eUnitCounpon_2_5:
			case JClass.EMoneyType.eUnitCounpon_4_6:
				{ strInfo[0] = "BtnIconParty"; strInfo[1] = "UI0360"; } break;
            case JClass.EMoneyType.eItemCoupon:
			case JClass.EMoneyType.eItemCounpon_1:
			case JClass.EMoneyType.eItemCounpon_2:
			case JClass.EMoneyType.eItemCounpon_3:
			case JClass.EMoneyType.eItemCounpon_4:
			case JClass.EMoneyType.eItemCounpon_5:
			case JClass.EMoneyType.eItemCounpon_6:
			case JClass.EMoneyType.eItemCounpon_1_3:
			case JClass.EMoneyType.eItemCounpon_2_4:
			case JClass.EMoneyType.eItemCounpon_2_5:
			case JClass.EMoneyType.eItemCounpon_4_6:
				{ strInfo[0] = "BtnIconItem"; strInfo[1] = "UI0361"; } break;
            case JClass.EMoneyType.eFriendPoint: { strInfo[0] = "FriendPoint"; strInfo[1] = "UI0362"; } break;
			case JClass.EMoneyType.eFamePoint: { strInfo[0] = "FriendPoint"; strInfo[1] = "UI0365"; } break;
			case JClass.EMoneyType.eRedStone: { strInfo[0] = "ELM_RED"; strInfo[1] = "UI0100"; } break;
			case JClass.EMoneyType.eBlueStone: { strInfo[0] = "ELM_BLUE"; strInfo[1] = "UI0101"; } break;
			case JClass.EMoneyType.eGreenStone: { strInfo[0] = "ELM_GRN"; strInfo[1] = "UI0102"; } break;
			case JClass.EMoneyType.eWhiteStone: { strInfo[0] = "ELM_WHT"; strInfo[1] = "UI0103"; } break;
			case JClass.EMoneyType.eBlackStone: { strInfo[0] = "ELM_BLK"; strInfo[1] = "UI0104"; } break;
			case JClass.EMoneyType.eRandomBox: { strInfo[0] = "plus"; strInfo[1] = "UI0363"; } break;
			case JClass.EMoneyType.eCash: { strInfo[0] = "cash"; strInfo[1] = "UI0364"; } break;
			case JClass.EMoneyType.eSpeakerItem: { strInfo[0] = "Speaker"; strInfo[1] = "UI0499"; } break;
            case JClass.EMoneyType.eGuildMessage: { strInfo[0] = string.Empty; strInfo[1] = "UI0548"; } break;
			case JClass.EMoneyType.eSweep: { strInfo[0] = string.Empty; strInfo[1] = "UI0898"; } break;
			case JClass.EMoneyType.eUnknownFragment: { strInfo[0] = string.Empty; strInfo[1] = "UI0901"; } break;
			case JClass.EMoneyType.ePvpCompass: { strInfo[0] = "bluekey"; strInfo[1] = "UI0912"; } break;
			case JClass.EMoneyType.eUnitSelector_4: { strInfo[0] = string.Empty; strInfo[1] = "UI0936"; } break;
		}

        // Any nIdx other than 0 or 1 throws an index exception from the array.
        return strInfo[nIdx];
    }

	// 해당 타입이 유닛, 아이템 쿠폰 타입인지 확인 
	public static bool CheckMoneyTypeCoupon (JClass.EMoneyType eType)
	{
		// The accepted set matches the unit and item coupon groups in GetMoneyTypeInfo. Both lists
		// need the same change when a coupon type is added.
		bool bCouponType = false;

		switch (eType) 
		{
		case JClass.EMoneyType.eUnitCoupon:
		case JClass.EMoneyType.eItemCoupon:
		case JClass.EMoneyType.eUnitCounpon_1:
		case JClass.EMoneyType.eUnitCounpon_2:
		case JClass.EMoneyType.eUnitCounpon_3:
		case JClass.EMoneyType.eUnitCounpon_4:
		case JClass.EMoneyType.eUnitCounpon_5:
		case JClass.EMoneyType.eUnitCounpon_6:
		case JClass.EMoneyType.eUnitCounpon_1_3:
		case JClass.EMoneyType.eUnitCounpon_2_4:
		case JClass.EMoneyType.eUnitCounpon_2_5:
		case JClass.EMoneyType.eUnitCounpon_4_6:
		case JClass.EMoneyType.eItemCounpon_1:
		case JClass.EMoneyType.eItemCounpon_2:
		case JClass.EMoneyType.eItemCounpon_3:
		case JClass.EMoneyType.eItemCounpon_4:
		case JClass.EMoneyType.eItemCounpon_5:
		case JClass.EMoneyType.eItemCounpon_6:
		case JClass.EMoneyType.eItemCounpon_1_3:
		case JClass.EMoneyType.eItemCounpon_2_4:
		case JClass.EMoneyType.eItemCounpon_2_5:
		case JClass.EMoneyType.eItemCounpon_4_6:
			bCouponType = true;
			break;
		}

		return bCouponType;
	}

    // 팁 정보 가져오기
    public static JDict.JDictTipInfo GetRandomTip()
    {
        // The group index is drawn over the dictionary's size and then checked against m_groupID's
        // length, so the two collections must hold the same number of groups. Unity's integer
        // Random.Range excludes its upper bound.
        int nIndex = Random.Range(0, JData.Tips.m_dicTipGroup.Count);
        if (nIndex >= JData.Tips.m_groupID.Length)
        {
            Debug.LogError("random index overrange!");
            return null;
        }

        List<short> group;
        // m_groupID maps the random position to a group key. A key missing from the dictionary
        // logs an error and returns null.
        if (!JData.Tips.m_dicTipGroup.TryGetValue(JData.Tips.m_groupID[nIndex], out group))
        {
            Debug.LogError("Cannot found tip group! " + JData.Tips.m_groupID[nIndex]);
            return null;
        }

        // Within the chosen group, each tip is equally likely, so tips in small groups come up
        // more often than tips in large groups.
        nIndex = Random.Range(0, group.Count);

        short sTipID = group[nIndex];
        JDict.JDictTipInfo jTipInfo = new JDict.JDictTipInfo();
        if (!JData.Tips.m_dicTipList.TryGetValue(sTipID, out jTipInfo))
        {
            Debug.LogError("Cannot found TipInfo! " + sTipID);
            return null;
        }

        return jTipInfo;
    }
    #endregion

    #region Google Achievement
    public static void CheckGoogleAchieve()
    {
        // Every configured achievement is passed with its own info object, which skips the
        // dictionary lookup. Each one uses nCurVal -1, so caller-valued achievements can only meet
        // goals of -1 or lower.
        foreach (var value in GoogleService.m_dictGSInfo)
        {
            UpdateGoogleAchieve(value.Key, -1, false, value.Value);
        }
    }

    public static void UpdateGoogleAchieve(JDict.EGoogleAchieve eType)
    {
        // The short overloads fill in nCurVal -1 and no forced unlock before calling the full
        // version.
        UpdateGoogleAchieve(eType, -1, false, null);
    }

    public static void UpdateGoogleAchieve(JDict.EGoogleAchieve eType, int nCurVal)
    {
        UpdateGoogleAchieve(eType, nCurVal, false, null);
    }

    public static void UpdateGoogleAchieve(JDict.EGoogleAchieveList eListType, int nCurVal)
    {
        // The list type and the current value pick the specific achievement from the service
        // table.
        JDict.EGoogleAchieve eType = DictSys.DictUnity.single.InfoGoogleService.GetAchieveType(eListType, nCurVal);
        UpdateGoogleAchieve(eType, nCurVal, false, null);
    }

    public static void UpdateGoogleAchieve(JDict.EGoogleAchieve eType, bool bUnlock)
    {
        UpdateGoogleAchieve(eType, -1, bUnlock, null);
    }

    public static void UpdateGoogleAchieve(JDict.EGoogleAchieve eType, int nCurVal, bool bUseUnlock, JDict.JDictGoogleAchieveInfo jAchieveInfo)
    {
        // Nothing happens until the AndroidGooglePlus service reports that it is valid.
        if (!AndroidGooglePlus.Obj.IsValid())
            return;

        // The dictionary is read only when no info is passed. An achievement missing from the
        // table is silently ignored.
        if (jAchieveInfo == null && !GoogleService.m_dictGSInfo.TryGetValue(eType, out jAchieveInfo))
            return;

        // An ID of "-1" marks an achievement that is configured but has no service ID to report.
        if (jAchieveInfo.m_strID == "-1")
            return;

        int nIncrement = 0;

        // Three handling paths are used. The dungeon-clear and guild-creation types unlock
        // directly. The range from eUPGRADE_UNIT_15 to eTOWER_CLEAR_134 relies on enum order and
        // checks stored counters. All other types report an increment.
        if (eType == JDict.EGoogleAchieve.eADV_DUN_EASY_CLEAR
            || eType == JDict.EGoogleAchieve.eADV_DUN_NORMAL_CLEAR
            || eType == JDict.EGoogleAchieve.eADV_DUN_HARD_CLEAR
            || eType == JDict.EGoogleAchieve.eADV_DUN_VERYHARD_CLEAR
            || eType == JDict.EGoogleAchieve.eGUILD_CREATE)
        {
            // Unlock 처리
            bool bUnlock = false;
            JClass.JAccountInfo jAccountInfo = Info.jAccountInfo;
            switch (eType)
            {
                case JDict.EGoogleAchieve.eADV_DUN_EASY_CLEAR:
                    {
                        // Each clear achievement needs a higher dungeon progress level: above 0
                        // for easy, and above 3 for very hard.
                        if (jAccountInfo.m_byDunProgressLv > 0)
                            bUnlock = true;
                    }
                    break;
                case JDict.EGoogleAchieve.eADV_DUN_NORMAL_CLEAR:
                    {
                        if (jAccountInfo.m_byDunProgressLv > 1)
                            bUnlock = true;
                    }
                    break;
                case JDict.EGoogleAchieve.eADV_DUN_HARD_CLEAR:
                    {
                        if (jAccountInfo.m_byDunProgressLv > 2)
                            bUnlock = true;
                    }
                    break;
                case JDict.EGoogleAchieve.eADV_DUN_VERYHARD_CLEAR:
                    {
                        if (jAccountInfo.m_byDunProgressLv > 3)
                            bUnlock = true;
                    }
                    break;
                case JDict.EGoogleAchieve.eGUILD_CREATE:
                    // Guild creation unlocks only when the caller passes true, which the bool
                    // overload provides.
                    bUnlock = bUseUnlock;
                    break;
            }

            if (bUnlock)
                AndroidGooglePlus.Obj.UnlockAchievement(jAchieveInfo.m_strID);
        }
        else if (eType >= JDict.EGoogleAchieve.eUPGRADE_UNIT_15
            && eType <= JDict.EGoogleAchieve.eTOWER_CLEAR_134)
        {
            // 수치 증가가 아닌 예약된 수치 확인
            // 참조하는 키가 따로 있음
            CheckUnlockAchievement(jAchieveInfo);
        }
        else
        {
            // A result of zero sends nothing, so the service is called only when at least one goal
            // is met.
            nIncrement = CheckIncrementAchievement(nCurVal, jAchieveInfo);
            if (nIncrement > 0)
                AndroidGooglePlus.Obj.IncrementAchievement(jAchieveInfo.m_strID, nIncrement);
        }
    }

    private static void CheckUnlockAchievement(JDict.JDictGoogleAchieveInfo jAchieveInfo)
    {
        // An empty goal list, or -1 as the first goal, means there is nothing to unlock.
        if (jAchieveInfo.m_listGoalVal.Count == 0)
            return;  // 보상 없는거임

        if (jAchieveInfo.m_listGoalVal[0] == -1)
            return;  // 보상 없는거임

        int nCurVal = 0;
        // Each group of achievements reads one shared PlayerPrefs counter, with 0 when the counter
        // is unset. A type not listed here keeps 0 and unlocks only if its first goal is 0 or
        // below.
        switch (jAchieveInfo.m_eType)
        {
            case JDict.EGoogleAchieve.eUPGRADE_UNIT_15:
            case JDict.EGoogleAchieve.eUPGRADE_UNIT_50:
            case JDict.EGoogleAchieve.eUPGRADE_UNIT_100:
            case JDict.EGoogleAchieve.eUPGRADE_UNIT_200:
                nCurVal = PlayerPrefs.GetInt("google_ach_upgrade_unit", 0);
                break;
            case JDict.EGoogleAchieve.eUPGRADE_ITEM_10:
            case JDict.EGoogleAchieve.eUPGRADE_ITEM_30:
            case JDict.EGoogleAchieve.eUPGRADE_ITEM_80:
                nCurVal = PlayerPrefs.GetInt("google_ach_upgrade_item", 0);
                break;
            case JDict.EGoogleAchieve.eBATTLE_PVP_10:
            case JDict.EGoogleAchieve.eBATTLE_PVP_30:
            case JDict.EGoogleAchieve.eBATTLE_PVP_100:
                nCurVal = PlayerPrefs.GetInt("google_ach_battle_pvp", 0);
                break;
            case JDict.EGoogleAchieve.eDAILY_DUN_CLEAR_35:
            case JDict.EGoogleAchieve.eDAILY_DUN_CLEAR_75:
            case JDict.EGoogleAchieve.eDAILY_DUN_CLEAR_100:
                nCurVal = PlayerPrefs.GetInt("google_ach_daily_dun_clear", 0);
                break;
            case JDict.EGoogleAchieve.eMAX_LV_UNIT_1:
            case JDict.EGoogleAchieve.eMAX_LV_UNIT_5:
            case JDict.EGoogleAchieve.eMAX_LV_UNIT_15:
                nCurVal = PlayerPrefs.GetInt("google_ach_max_lv_unit", 0);
                break;
            case JDict.EGoogleAchieve.eSPEND_CUBIC_50:
            case JDict.EGoogleAchieve.eSPEND_CUBIC_100:
            case JDict.EGoogleAchieve.eSPEND_CUBIC_200:
                nCurVal = PlayerPrefs.GetInt("google_ach_spend_cubic", 0);
                break;
            case JDict.EGoogleAchieve.eSPEND_GOLD_5000:
            case JDict.EGoogleAchieve.eSPEND_GOLD_20000:
            case JDict.EGoogleAchieve.eSPEND_GOLD_100000:
                nCurVal = PlayerPrefs.GetInt("google_ach_spend_gold", 0);
                break;
            case JDict.EGoogleAchieve.eSHOP_BUY_UNIT_10:
            case JDict.EGoogleAchieve.eSHOP_BUY_UNIT_25:
            case JDict.EGoogleAchieve.eSHOP_BUY_UNIT_75:
                nCurVal = PlayerPrefs.GetInt("google_ach_shop_buy_unit", 0);
                break;
            case JDict.EGoogleAchieve.eSHOP_BUY_ITEM_20:
            case JDict.EGoogleAchieve.eSHOP_BUY_ITEM_50:
            case JDict.EGoogleAchieve.eSHOP_BUY_ITEM_100:
                nCurVal = PlayerPrefs.GetInt("google_ach_shop_buy_item", 0);
                break;
            case JDict.EGoogleAchieve.eTOWER_CLEAR_30:
            case JDict.EGoogleAchieve.eTOWER_CLEAR_75:
            case JDict.EGoogleAchieve.eTOWER_CLEAR_134:
                nCurVal = PlayerPrefs.GetInt("google_ach_tower_clear", 0);
                break;
        }

        bool bUnlock = false;
        // Only the first goal is compared. For example, a goal of 15 with a stored counter of 20
        // unlocks the achievement.
        if (nCurVal >= jAchieveInfo.m_listGoalVal[0])
            bUnlock = true;

        if (bUnlock)
            AndroidGooglePlus.Obj.UnlockAchievement(jAchieveInfo.m_strID);
    }

    private static int CheckIncrementAchievement(int nCurVal, JDict.JDictGoogleAchieveInfo jAchieveInfo)
    {
        int nIncrement = 0;
        JClass.JAccountInfo jAccountInfo = Info.jAccountInfo;

        int nFullUnit = 0;
        if (jAchieveInfo.m_eType == JDict.EGoogleAchieve.ePARTY_CREATE)
        {
            // A party counts as full only when it holds exactly 5 units.
            foreach (var value in jAccountInfo.m_dictDequeUnit)
            {
                if (value.Value.Count == 5)
                    ++nFullUnit;
            }
        }

        // Goals are read in order until the first -1, which ends the list. Each met goal adds one.
        // For example, goals [10, 50, -1] with 60 gold give 2.
        foreach (var goal in jAchieveInfo.m_listGoalVal)
        {
            if (goal == -1)
                break;

            int nCurCompare = 0;
            switch (jAchieveInfo.m_eType)
            {
                case JDict.EGoogleAchieve.eHOLD_GOLD:
                    nCurCompare = (int)jAccountInfo.m_nGold;
                    break;
                case JDict.EGoogleAchieve.eHOLD_UNIT:
                    nCurCompare = jAccountInfo.m_dictUnit.Count;
                    break;
                case JDict.EGoogleAchieve.eHOLD_ITEM:
                    nCurCompare = jAccountInfo.m_dictItem.Count;
                    break;
                case JDict.EGoogleAchieve.ePARTY_CREATE:
                    nCurCompare = nFullUnit;
                    break;
                case JDict.EGoogleAchieve.eFIND_UNIT:
                    nCurCompare = (int)jAccountInfo.m_dictUnitBook.Count;
                    break;
                case JDict.EGoogleAchieve.eFRIEND_COUNT:
                case JDict.EGoogleAchieve.eGUILD_USER_COUNT:
                case JDict.EGoogleAchieve.eGOAL_ACHIEVE_COUNT:
                    // These types use the value passed in by the caller instead of account data.
                    // Types with no case compare against 0.
                    nCurCompare = (int)nCurVal;
                    break;

            }

            // A met goal adds one, and later goals are still checked, so the result is the total
            // number of goals met rather than the highest one reached.
            if (nCurCompare >= goal)
                ++nIncrement;

        }

        return nIncrement;
    }
    #endregion
}
