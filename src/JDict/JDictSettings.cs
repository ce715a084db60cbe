/*
 * Loads game tuning tables and answers level, experience, cost and attribute-bonus lookups from
 * them. LoadInfo(path) reads four named sheets in a fixed order through JUtil.ReadTabTxt. The
 * per-sheet overload routes each sheet's first table to a parser that fills one of the shared
 * fields. The account and unit level dictionaries are keyed by level, and the attribute bonuses
 * are split into two dictionaries chosen by the sheet's isLeft column. The Get methods then read
 * only from these fields, so they see empty tables or defaults until loading has run.
 */
using System.Collections.Generic;
using System.Globalization;
using UtilSys;
using JClass;

namespace JDict
{
    public class JDictSettings
    {
        /// <summary>
        /// Account level rows keyed by the Level column; filled by LoadBasicInfo and read by
        /// GetAccountLv and GetAccountMaxExp.
        /// </summary>
        public Dictionary<int, JDictLevelInfo> m_dicRequireLevel = new Dictionary<int, JDictLevelInfo>();
        /// <summary>
        /// Unit level rows keyed by the UnitLevel column; GetUnitLv and GetUnitMaxExp index it
        /// directly, so the levels they ask for must exist as keys.
        /// </summary>
        public Dictionary<int, JDictUnitLevelInfo> m_dicUnitRequireLevel = new Dictionary<int, JDictUnitLevelInfo>();
        /// <summary>
        /// Two bonus tables, indexed by the isLeft value 0 or 1; each maps the attacker attribute
        /// to its grade-by-target rate table.
        /// </summary>
        public Dictionary<EUnitAttr, JDictAttrBonus>[] m_dicAttrBonueList = new Dictionary<EUnitAttr, JDictAttrBonus>[2];
        /// <summary>
        /// A single record of global settings; each StaticInfo row overwrites its fields.
        /// </summary>
        public JDictStaticInfo m_jDictStaticInfo = new JDictStaticInfo();

        /// <summary>
        /// Array elements start null, so both side dictionaries are created here; LoadAttrBonus and
        /// GetAttrBonus use them without null checks.
        /// </summary>
        public JDictSettings()
        {
            m_dicAttrBonueList[0] = new Dictionary<EUnitAttr, JDictAttrBonus>();
            m_dicAttrBonueList[1] = new Dictionary<EUnitAttr, JDictAttrBonus>();
        }

        /// <summary>
        /// Builds a newline-separated summary of the entry counts in the four dictionaries; the
        /// static info record is not included.
        /// </summary>
        public string ShowDataCount()
        {
            string strResult = "";

            strResult = "m_dicRequireLevel: " + m_dicRequireLevel.Count
                      + "\nm_dicUnitRequireLevel: " + m_dicUnitRequireLevel.Count
                      + "\nm_dicAttrBonueList[0]: " + m_dicAttrBonueList[0].Count
                      + "\nm_dicAttrBonueList[1]: " + m_dicAttrBonueList[1].Count;

            return strResult;
        }

        /// <summary>
        /// Loads the sheets in order and stops at the first one that fails. Sheets loaded before
        /// the failure stay in memory.
        /// </summary>
        public bool LoadInfo(string path)
        {
           // xls.AccountLevel
           // xls.UnitLevel
           // xls.StaticInfo
           // xls.AttrBonus
            if (!LoadInfo(path, "xls.AccountLevel")) return false;
            if (!LoadInfo(path, "xls.UnitLevel")) return false;
            if (!LoadInfo(path, "xls.StaticInfo")) return false;
            if (!LoadInfo(path, "xls.AttrBonus")) return false;

            return true;
        }

        /// <summary>
        /// ReadTabTxt is given a one-element list holding this file name, and the parser is handed
        /// dicRawData[0], the table for that single name. A false return from the reader returns
        /// false here. Exceptions thrown while parsing rows are not caught and reach the caller.
        /// </summary>
        public bool LoadInfo(string path, string strFileName)
        {
            List<List<Dictionary<string, string>>> dicRawData;
            List<string> lstRawDatas = new List<string>();
            lstRawDatas.Add(strFileName);

            if (JUtil.ReadTabTxt(path, lstRawDatas, out dicRawData) == false)
                return false;

            switch (strFileName)
            {
                case "xls.AccountLevel":
                    LoadBasicInfo(dicRawData[0]);
                    break;
                case "xls.UnitLevel":
                    LoadUnitBasicInfo(dicRawData[0]);
                    break;
                case "xls.StaticInfo":
                    LoadStaticInfo(dicRawData[0]);
                    break;
                case "xls.AttrBonus":
                    LoadAttrBonus(dicRawData[0]);
                    break;

                // An unknown name is rejected only after the file has been read, so the read work
                // is discarded and false is returned.
                default:
                    UnityEngine.Debug.LogError("File Name not existsed! " + strFileName);
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Clearing first makes a reload replace the old table rather than merge with it. A missing
        /// column throws KeyNotFoundException. A repeated Level value makes Add throw
        /// ArgumentException.
        /// </summary>
        protected void LoadBasicInfo(List<Dictionary<string, string>> dicRawData)
        {
            m_dicRequireLevel.Clear();

            int nRowCount = 0;
            foreach (Dictionary<string, string> dicRowData in dicRawData)
            {
                JDictLevelInfo jDict = new JDictLevelInfo();
                jDict.m_nLevel          = System.Convert.ToInt32(dicRowData["Level"]);
                jDict.m_nRequireExp     = System.Convert.ToInt32(dicRowData["RequireExp"]);

                nRowCount++;

                m_dicRequireLevel.Add(jDict.m_nLevel, jDict);
            }
        }

        /// <summary>
        /// Uses the same clear-then-add pattern as LoadBasicInfo, reading the UnitLevel, RequireExp
        /// and ComposeReqGold columns. A duplicate UnitLevel throws on Add.
        /// </summary>
        protected void LoadUnitBasicInfo(List<Dictionary<string, string>> dicRawData) 
        {
            m_dicUnitRequireLevel.Clear();

            int nRowCount = 0;
            foreach (Dictionary<string, string> dicRowData in dicRawData)
            {
                JDictUnitLevelInfo jDict = new JDictUnitLevelInfo();
                jDict.m_nLevel = System.Convert.ToInt32(dicRowData["UnitLevel"]);
                jDict.m_nRequireExp = System.Convert.ToInt32(dicRowData["RequireExp"]);
                jDict.m_nComposeReqGold = System.Convert.ToInt32(dicRowData["ComposeReqGold"]);

                nRowCount++;

                m_dicUnitRequireLevel.Add(jDict.m_nLevel, jDict);
            }
        }

        /// <summary>
        /// For each row, isLeft picks the side table. For every dungeon grade 0 to eMax-1, the
        /// loader reads one rate per target attribute from columns named colour plus "_" plus
        /// grade, such as RED_0 or NONE_2. It stores each rate at m_fBonusRate[grade, target]. Rows
        /// whose isLeft is not 0 or 1 fall through the switch and are skipped.
        /// </summary>
        protected void LoadAttrBonus(List<Dictionary<string, string>> dicRawData)
        {
            m_dicAttrBonueList[0].Clear();
            m_dicAttrBonueList[1].Clear();

            foreach (Dictionary<string, string> dicRowData in dicRawData)
            {
                int nLeftRightState = int.Parse(dicRowData["isLeft"]);
                switch (nLeftRightState)
                {
                    case 0:
                    case 1:
                        JDictAttrBonus attrBonus = new JDictAttrBonus();
                        attrBonus.m_eAttr = (EUnitAttr)int.Parse(dicRowData["Attribute"]);
                        for (int ndunGrade = 0; ndunGrade < (int)EDunLv.eMax; ++ndunGrade)
                        {
                            // Parsing with InvariantCulture makes "1.5" read the same on every
                            // device locale.
                            attrBonus.m_fBonusRate[ndunGrade, (int)EUnitAttr.eRed] = float.Parse(dicRowData["RED_" + ndunGrade.ToString()], CultureInfo.InvariantCulture);
                            attrBonus.m_fBonusRate[ndunGrade, (int)EUnitAttr.eBlue] = float.Parse(dicRowData["BLUE_" + ndunGrade.ToString()], CultureInfo.InvariantCulture);
                            attrBonus.m_fBonusRate[ndunGrade, (int)EUnitAttr.eGreen] = float.Parse(dicRowData["GREEN_" + ndunGrade.ToString()], CultureInfo.InvariantCulture);
                            attrBonus.m_fBonusRate[ndunGrade, (int)EUnitAttr.eWhite] = float.Parse(dicRowData["WHITE_" + ndunGrade.ToString()], CultureInfo.InvariantCulture);
                            attrBonus.m_fBonusRate[ndunGrade, (int)EUnitAttr.eBlack] = float.Parse(dicRowData["BLACK_" + ndunGrade.ToString()], CultureInfo.InvariantCulture);
                            attrBonus.m_fBonusRate[ndunGrade, (int)EUnitAttr.eNone] = float.Parse(dicRowData["NONE_" + ndunGrade.ToString()], CultureInfo.InvariantCulture);
                        }

                        // The key is the row's Attribute value, so a repeated attribute on the
                        // same side throws ArgumentException.
                        m_dicAttrBonueList[nLeftRightState].Add(attrBonus.m_eAttr, attrBonus);
                        break;
                }
            }
        }

        /// <summary>
        /// The record is not reset first, so with several rows the last row's values remain. With
        /// no rows, the previous values are kept. ToInt16 and ToByte throw OverflowException for
        /// values outside -32768..32767 and 0..255.
        /// </summary>
        protected void LoadStaticInfo(List<Dictionary<string, string>> dicRawData)
        {
            int nRowCount = 0;
            foreach (Dictionary<string, string> dicRowData in dicRawData)
            {
                m_jDictStaticInfo.m_sDefaultUnitID1 = System.Convert.ToInt16(dicRowData["DefaultUnitID_1"]);
                m_jDictStaticInfo.m_sDefaultUnitID2 = System.Convert.ToInt16(dicRowData["DefaultUnitID_2"]);
                m_jDictStaticInfo.m_sDefaultUnitID3 = System.Convert.ToInt16(dicRowData["DefaultUnitID_3"]);

                m_jDictStaticInfo.m_sDefaultUnitID4 = System.Convert.ToInt16(dicRowData["DefaultUnitID_4"]);
                m_jDictStaticInfo.m_sDefaultUnitID5 = System.Convert.ToInt16(dicRowData["DefaultUnitID_5"]);

                m_jDictStaticInfo.m_sAdvCompassMax = System.Convert.ToInt16(dicRowData["Adv_Compass_Max"]);
                m_jDictStaticInfo.m_sAdvCompassRecTime = System.Convert.ToInt16(dicRowData["Adv_Compass_RecTime"]);

                m_jDictStaticInfo.m_sBossCompassMax = System.Convert.ToInt16(dicRowData["Boss_Compass_Max"]);
                m_jDictStaticInfo.m_sBossCompassRecTime = System.Convert.ToInt16(dicRowData["Boss_Compass_RecTime"]);

                m_jDictStaticInfo.m_sDimCompassMax = System.Convert.ToInt16(dicRowData["Dim_Compass_Max"]);
                m_jDictStaticInfo.m_sDimCompassRecTime = System.Convert.ToInt16(dicRowData["Dim_Compass_RecTime"]);
                m_jDictStaticInfo.m_sDimCompassConsume = System.Convert.ToInt16(dicRowData["Dim_Compass_Consume"]);

                m_jDictStaticInfo.m_sBossSummonTime = System.Convert.ToInt16(dicRowData["Boss_Summon_Time"]);
                m_jDictStaticInfo.m_sBossRenewTime = System.Convert.ToInt16(dicRowData["Boss_Renew_Time"]);
                m_jDictStaticInfo.m_sBossExistTime = System.Convert.ToInt16(dicRowData["Boss_Exist_Time"]);
                m_jDictStaticInfo.m_nBossRenewGold = System.Convert.ToInt32(dicRowData["Boss_Renew_Gold"]);
                m_jDictStaticInfo.m_sBossKillLimitTime = System.Convert.ToInt16(dicRowData["Boss_Kill_Limit_Time"]);

                m_jDictStaticInfo.m_sLvUp_Adv_Compass_RecValue = System.Convert.ToInt16(dicRowData["LvUp_Adv_Compass_RecValue"]);
                m_jDictStaticInfo.m_sPVPInitPoint = System.Convert.ToInt16(dicRowData["PVP_InitPoint"]);

                m_jDictStaticInfo.m_sPVPCompassMax = System.Convert.ToInt16(dicRowData["PVP_Compass_Max"]);
                m_jDictStaticInfo.m_sPVPCompassRecTime = System.Convert.ToInt16(dicRowData["PVP_Compass_RecTime"]);
                m_jDictStaticInfo.m_sPVPCompassConsume = System.Convert.ToInt16(dicRowData["PVP_Compass_Consume"]);

                m_jDictStaticInfo.m_byUnitLimitCount = System.Convert.ToByte(dicRowData["UnitLimitCount"]);
                m_jDictStaticInfo.m_byItemLimitCount = System.Convert.ToByte(dicRowData["ItemLimitCount"]);
                m_jDictStaticInfo.m_byFriendMaxCount = System.Convert.ToByte(dicRowData["FriendListMaxCount"]);
                m_jDictStaticInfo.m_byFriendReqMaxCount = System.Convert.ToByte(dicRowData["FriendReqMaxCount"]);

                m_jDictStaticInfo.m_byFriendDayDelCount = System.Convert.ToByte(dicRowData["DayFriendDelCount"]);

                m_jDictStaticInfo.m_nGuildCreateGold = System.Convert.ToInt32(dicRowData["GuildCreateGold"]);
                m_jDictStaticInfo.m_nGuildAllMessageGold = System.Convert.ToInt32(dicRowData["GuildAllMessageGold"]);
                m_jDictStaticInfo.m_byGuildJoinReqMaxCount = System.Convert.ToByte(dicRowData["GuildJoinReqMaxCount"]);
                m_jDictStaticInfo.m_byGuildListMaxCount = System.Convert.ToByte(dicRowData["GuildListMaxCount"]);

                m_jDictStaticInfo.m_byGuildRaidGenerateHour = System.Convert.ToByte(dicRowData["GuildRaidGenerateTime"]);
                m_jDictStaticInfo.m_sGuildRaidMaintainTime = System.Convert.ToInt16(dicRowData["GuildRaidMaintainTime"]);
                m_jDictStaticInfo.m_sGuildRaidNextGeneratetime = System.Convert.ToInt16(dicRowData["GuildRaidNextGenerateTime"]);
                m_jDictStaticInfo.m_byMaxJoinCount = System.Convert.ToByte(dicRowData["GuildRaidMaxJoinCount"]);
                m_jDictStaticInfo.m_sFriendPointMax = System.Convert.ToInt16(dicRowData["FriendPointMax"]);

                m_jDictStaticInfo.m_sGuildRaidJoinLimitTime = System.Convert.ToInt16(dicRowData["GuildRaidJoinLimitTime"]);

                m_jDictStaticInfo.m_byGuildRaidJoinMaxUser = System.Convert.ToByte(dicRowData["GuildRaidJoinMaxUser"]);
                m_jDictStaticInfo.m_sGuildRaidBossAtkUpTimeSection = System.Convert.ToInt16(dicRowData["GuildRaidBossAtkUpTimeSection"]);
                // The float settings use InvariantCulture. The integer conversions here use the
                // current culture.
                m_jDictStaticInfo.m_fGuildRaidBossAtkUpRate = System.Convert.ToSingle(dicRowData["GuildRaidBossAtkUpRate"], CultureInfo.InvariantCulture);

                m_jDictStaticInfo.m_byRecommendMaxCount = System.Convert.ToByte(dicRowData["RecommendMaxCount"]);
                m_jDictStaticInfo.m_nRecommendCubic = System.Convert.ToInt32(dicRowData["RecommendCubic"]);

                m_jDictStaticInfo.m_nUnitLimitExtendCubic = System.Convert.ToInt32(dicRowData["UnitLimitExtendCubic"]);
                m_jDictStaticInfo.m_nItemLimitExtendCubic = System.Convert.ToInt32(dicRowData["ItemLimitExtendCubic"]);
                m_jDictStaticInfo.m_byUnitMaxExtendSlot = System.Convert.ToByte(dicRowData["UnitLimitExtendSlot"]);
                m_jDictStaticInfo.m_byItemMaxExtendSlot = System.Convert.ToByte(dicRowData["ItemLimitExtendSlot"]);

                m_jDictStaticInfo.m_byWorldBossGenerateHour = System.Convert.ToByte(dicRowData["WorldBossGenerateTime"]);
                m_jDictStaticInfo.m_sWorldBossMaintainTime = System.Convert.ToInt16(dicRowData["WorldBossMaintainTime"]);
                m_jDictStaticInfo.m_sWorldBossNextGeneratetime = System.Convert.ToInt16(dicRowData["WorldBossNextGenerateTime"]);
                m_jDictStaticInfo.m_byWorldBossMaxJoinCount = System.Convert.ToByte(dicRowData["WorldBossMaxJoinCount"]);

                m_jDictStaticInfo.m_byWorldBossJoinMaxUser = System.Convert.ToByte(dicRowData["WorldBossJoinMaxUser"]);
                m_jDictStaticInfo.m_sWorldBossAtkUpTimeSection = System.Convert.ToInt16(dicRowData["WorldBossAtkUpTimeSection"]);
                m_jDictStaticInfo.m_fWorldBossAtkUpRate = System.Convert.ToSingle(dicRowData["WorldBossAtkUpRate"], CultureInfo.InvariantCulture);

                m_jDictStaticInfo.m_byDayTowerCount = System.Convert.ToByte(dicRowData["DayTowerCount"]);

                m_jDictStaticInfo.m_nDailyCubicCharge = System.Convert.ToInt32(dicRowData["DailyCubicPack"]);

                m_jDictStaticInfo.m_sFirstUnitTenBuyRandomBoxID = System.Convert.ToInt16(dicRowData["FirstUnitTenRBID"]);

                m_jDictStaticInfo.m_byDayMaxInviteCount = System.Convert.ToByte(dicRowData["DayMaxInvite"]);
                m_jDictStaticInfo.m_byMaxInviteCount = System.Convert.ToByte(dicRowData["MaxInvite"]);

                m_jDictStaticInfo.m_byDayCompReceiptTime = System.Convert.ToByte(dicRowData["DayCompReceiptTime"]);

                m_jDictStaticInfo.m_byTowerCoolTime = System.Convert.ToByte(dicRowData["TowerCoolTime"]);
                m_jDictStaticInfo.m_byPvpCoolTime = System.Convert.ToByte(dicRowData["PvpCoolTime"]);

                m_jDictStaticInfo.m_byDayAdvCompMaxBuy = System.Convert.ToByte(dicRowData["DayAdvCompMaxBuy"]);
                m_jDictStaticInfo.m_byDayDimCompMaxBuy = System.Convert.ToByte(dicRowData["DayDimCompMaxBuy"]);
                m_jDictStaticInfo.m_byDayBossCompMaxBuy = System.Convert.ToByte(dicRowData["DayBossCompMaxBuy"]);
                m_jDictStaticInfo.m_byDayPvpCompMaxBuy = System.Convert.ToByte(dicRowData["DayPvpCompMaxBuy"]);

                m_jDictStaticInfo.m_byDayEliteDunMaxClear = System.Convert.ToByte(dicRowData["DayEliteDunMaxClear"]);
                m_jDictStaticInfo.m_byDayEliteDunMaxBuy = System.Convert.ToByte(dicRowData["DayEliteDunMaxBuy"]);
                m_jDictStaticInfo.m_byFragmentUsableCount = System.Convert.ToByte(dicRowData["FragmentUsableCount"]);
                m_jDictStaticInfo.m_byConsecutivelyUseSweepCnt = System.Convert.ToByte(dicRowData["ConsecutivelyUseSweepCnt"]);
                // The value is converted as a byte, so values above 255 throw even though the
                // field is an int.
                m_jDictStaticInfo.m_nGetPVPExp = System.Convert.ToByte(dicRowData["GetPVPExp"]);
                m_jDictStaticInfo.m_sFixUnitTenBuyRandomBoxID = System.Convert.ToInt16(dicRowData["FixUnitTenRBID"]);

                nRowCount++;
            }
        }

        /// <summary>
        /// The loop walks the entries in the dictionary's enumeration order and returns the first
        /// level whose RequireExp is greater than nExp. For example, with rows (1,100) and (2,250),
        /// nExp 120 skips level 1 and returns 2. A row with RequireExp -1 is returned as soon as it
        /// is reached, which caps the result for non-negative experience. An empty table, or
        /// experience past every row, gives 1.
        /// </summary>
        public int GetAccountLv(int nExp)
        {
            foreach (KeyValuePair<int, JDictLevelInfo> pair in m_dicRequireLevel)
            {
                //리스트의 값이 nExp보다 큰 레벨을 반환
                if (nExp < pair.Value.m_nRequireExp)
                {
                    return pair.Value.m_nLevel;
                }

                //혹시나 최대치 값을 넘는 값이 올수도 있으니까
                if (pair.Value.m_nRequireExp == -1)
                {
                    return pair.Value.m_nLevel;
                }
            }
            
            return 1; //최소 레벨 1
        }

        /// <summary>
        /// Returns the RequireExp stored for exactly that level, or 0 when the level has no row.
        /// </summary>
        public int GetAccountMaxExp(int nLevel)
        {
            int nMaxExp = 0;

            JDictLevelInfo jInfo = new JDictLevelInfo();
            if (m_dicRequireLevel.TryGetValue(nLevel, out jInfo))
            {
                nMaxExp = jInfo.m_nRequireExp;
            }

            return nMaxExp;
        }


        /// <summary>
        /// Checks levels 1 to byMaxLv and returns the first level whose RequireExp exceeds
        /// nUnitExp. With RequireExp 100 for level 1 and 300 for level 2, 150 experience gives 2.
        /// If none exceed it, the result is byMaxLv. With byMaxLv 0 the loop does not run and 0 is
        /// returned. A level in the range without a row throws KeyNotFoundException.
        /// </summary>
        public int GetUnitLv(byte byMaxLv, int nUnitExp)
        {
            int nLvUp = 0;
            for (int k = 1; k <= byMaxLv; k++)
            {
                if (nUnitExp < m_dicUnitRequireLevel[k].m_nRequireExp)
                {
                    nLvUp = k;
                    break;
                }
            }

            if (nLvUp == 0)
            {
                nLvUp = byMaxLv;
            }

            return nLvUp;
        }

        /// <summary>
        /// The gold cost is the level's ComposeReqGold times nMaterialCount. For example, 50 gold
        /// with 3 materials gives 150. An unknown level gives 0.
        /// </summary>
        public int GetUnitGainExpUseGold(int nUnitLv, int nMaterialCount)
        {
            JDictUnitLevelInfo jInfo = new JDictUnitLevelInfo();
            if (m_dicUnitRequireLevel.TryGetValue(nUnitLv, out jInfo) == false)
                return 0;
            
            int nNeedGold = jInfo.m_nComposeReqGold * nMaterialCount;
            return nNeedGold;
        }

        /// <summary>
        /// Reads the row one below the given maximum level, so a maximum of 30 returns the
        /// RequireExp of level 29. A missing key, including -1 for a maximum of 0, throws
        /// KeyNotFoundException.
        /// </summary>
        public int GetUnitMaxExp(byte byUnitMaxLv)
        {
            int nLv = (int)byUnitMaxLv;
            return m_dicUnitRequireLevel[nLv-1].m_nRequireExp;
        }

        public int GetBossRenewGold()
        {
            return m_jDictStaticInfo.m_nBossRenewGold;
        }

        public int GetCreateGuildGold()
        {
            return m_jDictStaticInfo.m_nGuildCreateGold;
        }

        public byte GetGuildJoinReqMaxCount()
        {
            return m_jDictStaticInfo.m_byGuildJoinReqMaxCount;
        }

        public byte GetGuildUserListMaxCount()
        {
            return m_jDictStaticInfo.m_byGuildListMaxCount;
        }

        public int GetGuildUserAllMessageGold()
        {
            return m_jDictStaticInfo.m_nGuildAllMessageGold;
        }

        public short GetDefaultUnitID4()
        {
            return m_jDictStaticInfo.m_sDefaultUnitID4;
        }

        public short GetDefaultUnitID5()
        {
            return m_jDictStaticInfo.m_sDefaultUnitID5;
        }

        /// <summary>
        /// Exposes the byte setting widened to short.
        /// </summary>
        public short fragmentUsableCnt
        {
            get
            {
                return m_jDictStaticInfo.m_byFragmentUsableCount;
            }
        }

        public int GetPVPExp()
        {
            return m_jDictStaticInfo.m_nGetPVPExp;
        }

        public short GetFixUnitRandomBoxID()
        {
            return m_jDictStaticInfo.m_sFixUnitTenBuyRandomBoxID;
        }


        /// <summary>
        /// Returns the rate stored at [dungeon grade, target attribute] in the bonus table for
        /// myAttr on the chosen side. The result falls back to 1.0f when nIsLeft is not 0 or 1. It
        /// also does so when that side has no row for myAttr, or when the grade or target index is
        /// at or beyond the array's length in that dimension.
        /// </summary>
        public float GetAttrBonus(int nIsLeft, EDunLv eDunLv, EUnitAttr myAttr, EUnitAttr tarAttr)
        {
            if (nIsLeft < 0 || nIsLeft > 1)
                return 1.0f;

            JDictAttrBonus bonus = new JDictAttrBonus();

            if (!m_dicAttrBonueList[nIsLeft].TryGetValue(myAttr, out bonus))
                return 1.0f;

            if (bonus.m_fBonusRate.GetLength(0) <= (int)eDunLv || bonus.m_fBonusRate.GetLength(1) <= (int)tarAttr)
                return 1.0f;

            return bonus.m_fBonusRate[(int)eDunLv, (int)tarAttr];
        }
    }
}
