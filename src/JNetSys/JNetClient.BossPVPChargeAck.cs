/*
 * Handles server acknowledgement replies for boss raids, PVP matches, reward claims, unit and item
 * sales, achievements, shop purchases, friends and the daily cubic package. Each handler reads the
 * reply's fields from jEvt.Read() in a fixed sequence that must match the sender's field order. It
 * writes the results into the shared Info and Info.jAccountInfo state, then refreshes the GUI,
 * opens popups or switches scenes. The battle handlers run in sequence: OnBossStart_ACK, or
 * OnPVPReady_ACK followed by OnPVPStart_ACK, prepare Info before the Battle scene opens, while
 * OnBossDamageUpdate_ACK and OnPVPFinish_ACK update or end the running battle. All handlers return
 * eFRET_OK except the cubic purchase start and the daily package start that delegates to it, which
 * return eFRET_FAILED when billing cannot begin.
 */
using UnityEngine;
using System.Collections.Generic;

namespace JNetSys
{
    partial class JNetClient : UtilSys.JEvtMapper
    {
        /// <summary>
        /// Starts a boss battle. It stores the chosen boss and dungeon, picks the difficulty, and
        /// seeds the boss HP change and this player's damage from the damage list already on the
        /// server, then opens the Battle scene.
        /// </summary>
        protected JEvtSys.JError OnBossStart_ACK(JEvtSys.JEvent jEvt)
        {
            long llBossUID = -1;
            short sKeyBoss = 0;
            short sBossDunID = -1;
            Dictionary<byte, JClass.JBossDamageInfo> dicDummy = new Dictionary<byte, JClass.JBossDamageInfo>();
            // Field order is boss UID, boss key value, dungeon ID, then the per-slot damage
            // dictionary; dicDummy is used only for the damage totals below.
            jEvt.Read()
                .Get(ref llBossUID)
                .Get(ref sKeyBoss)
                .Get(ref sBossDunID)
                .Get(ref dicDummy);

            GUIMgr.single.RefreshKeyBoss(sKeyBoss);
            // is_pvp is false here and true in OnPVPStart_ACK, and both handlers then open the
            // same Battle scene.
            Info.is_pvp = false;
            Info.m_nCurSelectedBossUID = llBossUID;
            Info.m_sCurSelectedBossDunID = sBossDunID;

            // Difficulty defaults to easy and becomes normal only when the boss list exists, is
            // non-empty and the entry for this boss has m_bAwakening set. The null and Count
            // checks short-circuit before the indexer, which needs llBossUID to be a key in
            // m_dicBossList.
            JDict.EDunLv eSelectDun = JDict.EDunLv.eDUN_EASY;
            if (Info.m_dicBossList != null
                && Info.m_dicBossList.Count > 0
                && Info.m_dicBossList[llBossUID].m_bAwakening)
            {
                eSelectDun = JDict.EDunLv.eDUN_NORMAL;
            }
            Info.m_eCurSelectedDunDiff = eSelectDun;

            // Both totals are reset before the loop so values from an earlier boss do not carry
            // over.
            Info.m_fCurSelectedBossChangeHp = 0.0f;
            Info.m_fCurSelectedBossMyTotalDmg = 0.0f;
            // ChangeHp sums the damage of every entry, while MyTotalDmg takes the damage of the
            // entry whose account UID matches this player. Example: entries of 300 and 500, where
            // the 500 is ours, give ChangeHp 800 and MyTotalDmg 500. If several entries match, the
            // last one enumerated wins.
            foreach (KeyValuePair<byte, JClass.JBossDamageInfo> jPair in dicDummy)
            {
                Info.m_fCurSelectedBossChangeHp += (float)jPair.Value.m_fDamage;
                if (jPair.Value.m_nAccountUID == Info.jAccountInfo.m_nAccountUID)
                    Info.m_fCurSelectedBossMyTotalDmg = (float)jPair.Value.m_fDamage;
            }

            // The ready popup's button is disabled only if that popup is currently referenced, and
            // this happens before the scene change is requested.
            if (Info.puBossReady != null) {
               Info.puBossReady.SetButtonEnable(false);
            }
            
            SceneSys.SceneMgr.single.OpenScene("Battle");

            // The reserved boss UID is reset to -1 after the Battle scene is requested.
            Info.m_nReserveBossUID = -1;
            return JEvtSys.JError.eFRET_OK;
        }

        /// <summary>
        /// Applies a damage update to the running boss battle. When the boss has died or
        /// World.appreciate_complete is set, it builds the result popup and ends the battle;
        /// otherwise it recomputes the boss HP from the total damage in the update.
        /// </summary>
        protected JEvtSys.JError OnBossDamageUpdate_ACK(JEvtSys.JEvent jEvt)
        {
            Dictionary<byte, JClass.JBossDamageInfo> dicDmgUpdateList = new Dictionary<byte, JClass.JBossDamageInfo>();
            bool bDieBoss = false;
            bool bExpierBoss = false;
            // Field order is the damage dictionary, then the boss-died flag, then the boss-expired
            // flag.
            jEvt.Read()
                .Get(ref dicDmgUpdateList)
                .Get(ref bDieBoss)
                .Get(ref bExpierBoss);

            if (bDieBoss || WorldSys.World.single.appreciate_complete)
            {
                SceneSys.JPage.obj.CloseChatBox();
                // The result popup is opened, hidden at once and kept in World.resultPage rather
                // than shown immediately; SetInfo picks the message key by whether the boss
                // expired.
                PopupBossResult res = (PopupBossResult)SceneSys.JPage.obj.OpenPopup("PopupBossResult");
                res.gameObject.SetActive(false);
                WorldSys.World.single.resultPage = res;
                res.SetInfo(dicDmgUpdateList, Strings.GetSTR(bExpierBoss ? "UI0248" : "UI0255"));
                // The boss unit switches to Zombie state only when it expired and
                // appreciate_complete is not set; CompleteBattle then receives the same expired
                // flag.
                if (!WorldSys.World.single.appreciate_complete && bExpierBoss)
                {
                    WorldSys.World.single.m_unitBoss.state = UnitSys.UnitBattle.State.Zombie;
                }
                WorldSys.World.single.CompleteBattle(bExpierBoss);
            }
            else
            {
                // HP is recomputed from the maximum rather than decremented, so the update is
                // treated as the full damage dealt so far. Example: hpMax 10000 with entries of
                // 2000 and 500 sets hp to 7500. Entries totalling 10400 give -400, so ChangeHP(0)
                // is called instead of writing a negative hp.
                var fTotalDmg = 0.0f;
                foreach (KeyValuePair<byte, JClass.JBossDamageInfo> jPair in dicDmgUpdateList)
                {
                    fTotalDmg += (float)jPair.Value.m_fDamage;
                }
                float fBossMaxHP = (float)WorldSys.World.single.m_unitBoss.hpMax;
                float fCurrentHP = fBossMaxHP - fTotalDmg;
                if (fCurrentHP <= 0)
                {
                    WorldSys.World.single.m_unitBoss.ChangeHP(0);
                }
                else
                {
                    WorldSys.World.single.m_unitBoss.hp = fCurrentHP;
                }
            }
            return JEvtSys.JError.eFRET_OK;
        }

        /// <summary>
        /// Passes the boss damage ranking to PopupBossRecord only when that component sits on the
        /// current page; Unity's implicit bool check skips a missing or destroyed component.
        /// </summary>
        protected JEvtSys.JError OnBossRank_ACK(JEvtSys.JEvent jEvt) {
            Dictionary<byte, JClass.JBossDamageInfo> dicDmgUpdateList = new Dictionary<byte, JClass.JBossDamageInfo>();
            jEvt.Read()
                .Get(ref dicDmgUpdateList);
            PopupBossRecord res = SceneSys.JPage.obj.GetCurPage().GetComponent<PopupBossRecord>();
            if(res)
                res.SetRecordList(dicDmgUpdateList);
            return JEvtSys.JError.eFRET_OK;
        }

        /// <summary>
        /// Handles a paid boss list refresh. The reply holds the new gold balance; the handler
        /// updates the spending achievement, refreshes the gold display and requests the boss list
        /// again through BossGetList_REQ.
        /// </summary>
        protected JEvtSys.JError OnBossListRenew_ACK(JEvtSys.JEvent jEvt)
        {
            int nGold = 0;
            jEvt.Read().Get(ref nGold);

            if (AndroidGooglePlus.Obj.IsValid())
            {
                // Gold spent is the stored balance minus the new one, clamped at 0, and is added
                // to a running total kept in PlayerPrefs. Example: a stored 500 and a reply of 300
                // add 200 to google_ach_spend_gold before the achievement receives the new total.
                int nBuyGold = (int)Info.jAccountInfo.m_nGold - nGold;
                if (nBuyGold < 0) nBuyGold = 0;
                int nValue = PlayerPrefs.GetInt("google_ach_spend_gold", 0) + nBuyGold;
                PlayerPrefs.SetInt("google_ach_spend_gold", nValue);
                JData.UpdateGoogleAchieve(JDict.EGoogleAchieveList.eSPEND_GOLD, nValue);
            }

            GUIMgr.single.RefreshGold(nGold);
            BossGetList_REQ();
            return JEvtSys.JError.eFRET_OK;
        }
        /// <summary>
        /// Grants a boss reward. New units, items and evolution stone balances are written into the
        /// account, the page's reward button for this boss is turned off, and PopupMultipleReward
        /// lists what was received.
        /// </summary>
        protected JEvtSys.JError OnBossGetReward_ACK(JEvtSys.JEvent jEvt) {
            long llBossUID = -1;
            List<JClass.JUnitInfo> listUnitInfo = new List<JClass.JUnitInfo>();
            List<JClass.JItemInfo> listItemInfo = new List<JClass.JItemInfo>();
            List<JClass.JRewardEvlStone> listEvlStone = new List<JClass.JRewardEvlStone>();

            jEvt.Read()
                .Get(ref llBossUID)
                .Get(ref listUnitInfo)
                .Get(ref listItemInfo)
                .Get(ref listEvlStone);

            // Each new unit is added by UID, so a UID already in m_dictUnit makes Dictionary.Add
            // throw. The unit book gets a false entry only for unit IDs not yet recorded, and
            // existing entries are left untouched.
            foreach (var unit in listUnitInfo) {
                Info.jAccountInfo.m_dictUnit.Add(unit.m_nUnitUID, unit);
                short sUnitID = (short)unit.m_sUnitID;
                if (Info.jAccountInfo.m_dictUnitBook.ContainsKey(sUnitID) == false)
                {
                    Info.jAccountInfo.m_dictUnitBook.Add(sUnitID, false);
                }
            }

            foreach (var item in listItemInfo) {
                Info.jAccountInfo.m_dictItem.Add(item.m_nItemUID, item);
            }

            // Only attributes already present in m_dictEvlStone are updated, each to m_sCurValue,
            // the new total; attributes missing from the dictionary are ignored.
            foreach(var es in listEvlStone) {
                if(Info.jAccountInfo.m_dictEvlStone.ContainsKey(es.m_eAttr))
                    Info.jAccountInfo.m_dictEvlStone[es.m_eAttr] = (short)es.m_sCurValue;
            }

            // ActiveRewardBtn runs only if the current page carries a PagePVEList component.
            PagePVEList res = SceneSys.JPage.obj.GetCurPage().GetComponent<PagePVEList>();
            if (res)
                res.ActiveRewardBtn(false, llBossUID);

            PopupMultipleReward pu = (PopupMultipleReward)SceneSys.JPage.obj.OpenPopup("PopupMultipleReward");
            if (pu)
            {
                pu.Clear();
                foreach (var unit in listUnitInfo)
                {
                    pu.listUnit.Add(unit.m_nUnitUID);
                }

                foreach (var item in listItemInfo)
                {
                    pu.listItem.Add(item.m_nItemUID);
                }

                // The popup shows m_sGetValue, the gained amount, not the new total. The money
                // type is eEvolutionAttrCrystalRed offset by the attribute's integer value, so
                // attribute 0 maps to eEvolutionAttrCrystalRed and attribute 1 to the money type
                // right after it.
                foreach (var es in listEvlStone)
                {
                    pu.listAmountsMaterial.Add(
                        new PopupMultipleReward.AmountsMaterial(
                            (JClass.EMoneyType)JDict.EMoneyTypeList.eEvolutionAttrCrystalRed + (int)es.m_eAttr, (short)es.m_sGetValue
                        )
                    );
                }

                // ShowNextProduct is called once after all three lists are filled.
                pu.ShowNextProduct();
            }

            return JEvtSys.JError.eFRET_OK;
        }

        /// <summary>
        /// Confirms a leader change for a deck slot. It clears the selection, records the unit at
        /// the slot index through Info.SetLeader, plays a sound and refreshes the lineup view.
        /// Challenge dungeons refresh Info.pgChallenge; every other dungeon type refreshes the
        /// party page.
        /// </summary>
        protected JEvtSys.JError OnUnitDequeLeaderUpdate_ACK(JEvtSys.JEvent jEvt) {
            long llUnitUID = -1;
            byte byIndex = 0;

            jEvt.Read().Get(ref llUnitUID).Get(ref byIndex);

            Info._selectedUnit = null;
            Info.SetLeader(byIndex, llUnitUID);
            ContainerSys.SoundContainer.single.Play("SkillBuff");
            if (Info.m_eCurDunType != JDict.EDunType.eDunChallenge)
            {
                SceneSys.JPage.obj.PageParty_Refresh();
                SceneSys.JPage.obj.PageParty_State(FramePartySlot.EState.eNormal);
                // The lineup effect needs both the unit list page and its lineup component, and
                // plays at the lineup index of the new leader.
                if (Info.pgUnitList && Info.pgUnitList.m_unitLineup)
                {
                    Info.pgUnitList.m_unitLineup.PlayLineupEffect(Info.pgUnitList.m_unitLineup.GetIndex(llUnitUID), "clickout");
                }
            }
            else
            {
                if (Info.pgChallenge != null)
                {
                    Info.pgChallenge.RefreshLineUpInfo();
                    Info.pgChallenge.ChangeState(FramePartySlot.EState.eNormal);
                    Info.pgChallenge.m_unitLineUp.PlayLinuUpEffect(Info.pgChallenge.m_unitLineUp.GetIndex(llUnitUID), "clickout");
                }
            }
            return JEvtSys.JError.eFRET_OK;
        }

        /// <summary>
        /// Confirms a unit sale. The reply carries the total gold after the sale, not the amount
        /// gained.
        /// </summary>
        protected JEvtSys.JError OnUnitSell_ACK(JEvtSys.JEvent jEvt)
        {
            long llUnitUID = -1;
            int gold = 0;

            jEvt.Read().Get(ref llUnitUID).Get(ref gold);
            // The gain is the reply's total minus the stored balance, computed before RefreshGold
            // runs. Example: a stored 1000 and a reply of 1250 give 250, which fills the UI0599
            // message together with the UI0015 text.
            var addedGold = gold - (int)Info.jAccountInfo.m_nGold;
            GUIMgr.single.RefreshGold(gold);
            
            // Info.UnitRemove removes the sold unit, then the unit list page, if referenced,
            // returns to its normal state.
            Info.UnitRemove(llUnitUID);
            if (Info.pgUnitList != null)
            {
                Info.pgUnitList.ChangeStateNormal();
            }

            SceneSys.JPage.obj.MsgBoxConfirm(
                Strings.GetSTR("UI0599", Strings.GetSTR("UI0015"), addedGold.ToString())  
            );

            return JEvtSys.JError.eFRET_OK;
        }

        /// <summary>
        /// Confirms an item sale. Like OnUnitSell_ACK it derives the gain from the new gold total,
        /// removes the item by UID and shows UI0599, here with the UI0013 text. Dictionary.Remove
        /// does nothing when the UID is absent.
        /// </summary>
        protected JEvtSys.JError OnItemSell_ACK(JEvtSys.JEvent jEvt)
        {
            long llItemUID = -1;
            int gold = 0;

            jEvt.Read().Get(ref llItemUID).Get(ref gold);
            var addedGold = gold - (int)Info.jAccountInfo.m_nGold;
            Info.jAccountInfo.m_dictItem.Remove(llItemUID);

            GUIMgr.single.RefreshGold(gold);
            SceneSys.JPage.obj.GetPageComponent<PageItem>().ChangeStateNormal();

            SceneSys.JPage.obj.MsgBoxConfirm(
                Strings.GetSTR("UI0599", Strings.GetSTR("UI0013"), addedGold.ToString())
            );

            return JEvtSys.JError.eFRET_OK;
        }
        /// <summary>
        /// The achievement list is passed on only when the achievement page is referenced;
        /// otherwise it is dropped.
        /// </summary>
        protected JEvtSys.JError OnAchieveList_ACK(JEvtSys.JEvent jEvt) {
            Dictionary<short, JClass.JAchieveInfo> dictList = new Dictionary<short, JClass.JAchieveInfo>();
            jEvt.Read().Get(ref dictList);
            if (Info.pgAchieve != null)
                Info.pgAchieve.SetAchieveInfo(dictList);
            return JEvtSys.JError.eFRET_OK;
        }
        /// <summary>
        /// Pays out an achievement reward. It clears the matching new-achievement flag, refreshes
        /// the achievement page, applies up to two currency rewards plus evolution stones, items
        /// and units, then shows either PopupMultipleReward or PopupBuyUnit.
        /// </summary>
        protected JEvtSys.JError OnAchieveGetReward_ACK(JEvtSys.JEvent jEvt)
        {
            short sKeyAchieve = -1;
            JClass.EMoneyType eType = JClass.EMoneyType.eMax;
            int nAmount = 0;
            byte byLevel = 0;
            int nBalance = 0;
            JClass.EMoneyType eSecondType = JClass.EMoneyType.eMax;
            int nSecondAmount = 0;
            int nSecondBalance = 0;
            List<JClass.JUnitInfo> listUnitInfo = new List<JClass.JUnitInfo>();
            List<JClass.JItemInfo> listItemInfo = new List<JClass.JItemInfo>();
            List<JClass.JRewardEvlStone> listEvlStone = new List<JClass.JRewardEvlStone>();

            // This reply carries two reward slots. Each slot has a granted amount for the popup
            // and a new balance for the account.
            jEvt.Read()
                .Get(ref sKeyAchieve)
                .Get(ref byLevel)
                .Get(ref eType)
                .Get(ref nAmount)
                .Get(ref nBalance)
                .Get(ref eSecondType)
                .Get(ref nSecondAmount)
                .Get(ref nSecondBalance)
                .Get(ref listUnitInfo)
                .Get(ref listItemInfo)
                .Get(ref listEvlStone);

            // Achievement type 0 clears the normal-achievement flag and type 1 clears the daily
            // flag; other types, and keys missing from JData.Achieve, leave both flags as they
            // are.
            if (JData.Achieve.m_dictAchieve.ContainsKey(sKeyAchieve))
            {
                if (JData.Achieve.m_dictAchieve[sKeyAchieve].m_byType == 0)
                {
                    Info.newNormalAchieve = false;
                } else if (JData.Achieve.m_dictAchieve[sKeyAchieve].m_byType == 1)
                {
                    Info.newDailyAchieve = false;
                }
            }
            PageAchieve pgAchieve = SceneSys.JPage.obj.GetCurPage().GetComponent<PageAchieve>();
            if (pgAchieve != null)
            {
                pgAchieve.RefreshAchieve(sKeyAchieve, byLevel);
            }


            // pu is opened lazily and stays null until some reward needs it. Each place that opens
            // it calls Clear first, so the popup is opened and cleared at most once per reply.
            PopupMultipleReward pu = null;
            bool bShowPup = false;
            var listProduct = new List<PopupMultipleReward.AmountsMaterial>();

            // The first slot counts unless it is a random box or a coupon money type; the account
            // balance is set to nBalance while the popup shows nAmount.
            if ((eType != JClass.EMoneyType.eRandomBox) && !JData.CheckMoneyTypeCoupon(eType))
            {
                bShowPup = true;
                Info.SetMoney(eType, nBalance);
                var pr = new PopupMultipleReward.AmountsMaterial();
                pr.amount = nAmount;
                pr.material = eType;
                listProduct.Add(pr);
            }
            // The second slot also requires a type below eMax, which is its initial value, so a
            // second slot that stays at eMax is skipped.
            if ((eSecondType < JClass.EMoneyType.eMax) && (eSecondType != JClass.EMoneyType.eRandomBox) && !JData.CheckMoneyTypeCoupon(eSecondType))
            {
                bShowPup = true;
                Info.SetMoney(eSecondType, nSecondBalance);
                var pr = new PopupMultipleReward.AmountsMaterial();
                pr.amount = nSecondAmount;
                pr.material = eSecondType;
                listProduct.Add(pr);
            }
            
            // Each stone's money type comes from JDict.JAttrStone; the balance takes m_sCurValue
            // and the popup shows m_sGetValue.
            if ( listEvlStone.Count > 0 ) {
                bShowPup = true;
                for ( int i = 0; i < listEvlStone.Count; i++ ) {
                    var attrType = new JDict.JAttrStone(listEvlStone[i].m_eAttr);
                    var moneyType = attrType.moneyType;
                    var val = (short)listEvlStone[i].m_sCurValue;
                    Info.SetMoney(moneyType, val);

                    var pr = new PopupMultipleReward.AmountsMaterial();
                    pr.amount = (short)listEvlStone[i].m_sGetValue;
                    pr.material = attrType.moneyType;
                    listProduct.Add(pr);
                }
            }

            if ( bShowPup ) {
                pu = (PopupMultipleReward)SceneSys.JPage.obj.OpenPopup("PopupMultipleReward");
                pu.Clear();
                for ( int i = 0; i < listProduct.Count; i++ ) {
                    pu.listAmountsMaterial.Add(listProduct[i]);
                }
            }

            // Items always go into both the popup and the account, and the popup is opened here if
            // no currency or stone reward opened it; a duplicate item UID makes Dictionary.Add
            // throw.
            if ( listItemInfo.Count > 0 ) {
                if (pu == null)
                {
                    pu = (PopupMultipleReward)SceneSys.JPage.obj.OpenPopup("PopupMultipleReward");
                    pu.Clear();
                }
                for ( int i = 0; i < listItemInfo.Count; i++) {
                    pu.listItem.Add(listItemInfo[i].m_nItemUID);
                    Info.jAccountInfo.m_dictItem.Add(listItemInfo[i].m_nItemUID, listItemInfo[i]);
                }
            }

            // The show queue is cleared before it is refilled. Units whose definition has
            // m_bOnlyExp or m_bOnlyUpg go into the popup, and all others are queued in
            // m_qUnitShowMsgBox. Every unit is added to the account and the unit book either way,
            // and bOnlyExpToLL is decided afresh for each unit.
            if (listUnitInfo.Count > 0)
            {
                Info.m_qUnitShowMsgBox.Clear();
                bool bOnlyExpToLL = false;

                for (int i = 0; i < listUnitInfo.Count; i++)
                {
                    JDict.JDictUnitInfo jTargetUnitInfo = JData.GetUnitInfo((short)listUnitInfo[i].m_sUnitID);
                    bOnlyExpToLL = jTargetUnitInfo.m_bOnlyExp || jTargetUnitInfo.m_bOnlyUpg;
                    if (bOnlyExpToLL)
                    {
                        if (pu == null)
                        {
                            pu = (PopupMultipleReward)SceneSys.JPage.obj.OpenPopup("PopupMultipleReward");
                            pu.Clear();
                        }
                        pu.listUnit.Add(listUnitInfo[i].m_nUnitUID);
                    }
                    else
                    {
                        Info.m_qUnitShowMsgBox.Enqueue(listUnitInfo[i]);
                    }
                    Info.jAccountInfo.m_dictUnit.Add(listUnitInfo[i].m_nUnitUID, listUnitInfo[i]);
                    short sUnitID = (short)listUnitInfo[i].m_sUnitID;
                    if (Info.jAccountInfo.m_dictUnitBook.ContainsKey(sUnitID) == false)
                    {
                        Info.jAccountInfo.m_dictUnitBook.Add(sUnitID, false);
                    }
                }
            }
 
            // If any reward opened the popup, it starts showing products. Otherwise PopupBuyUnit
            // opens, which happens when only queued units were granted or nothing at all.
            if (pu != null)
            {
                pu.ShowNextProduct();
            }
            else
            {
                //결과 창 one(gold),two(item),three(ev_stone)가 없을 시 새로운 유닛의 메시지 박스 뛰우기.
                SceneSys.JPage.obj.OpenPopup("PopupBuyUnit");        
            }
            return JEvtSys.JError.eFRET_OK;
        }
        
        /// <summary>
        /// Refreshes this player's arena point and grade and shows PopupPVPHistory when any win,
        /// loss or lead count is above zero. It also submits the arena point to the leaderboard
        /// when AndroidGooglePlus is valid.
        /// </summary>
        protected JEvtSys.JError OnPVPCheckLastPoint_ACK(JEvtSys.JEvent jEvt) {


            short sArenaPoint = 0;
            byte byArenaGrade = 0;
            short sWin = 0;
            short sLose = 0;
            short sLead = 0;
            int nRankingPoint = 0;
            // Field order is arena point, grade, wins, losses, leads, then ranking point.
            jEvt.Read()
                .Get(ref sArenaPoint)
                .Get(ref byArenaGrade)
                .Get(ref sWin)
                .Get(ref sLose)
                .Get(ref sLead)
                .Get(ref nRankingPoint);

            Info.sArenaPoint = sArenaPoint;
            Info.byArenaGrade = byArenaGrade;

            if (Info.pgPVPList != null)
                Info.pgPVPList.RefreshMyInfo();

            if (sWin > 0 || sLose > 0 || sLead > 0)
            {
                // SetData is applied only if Info.puPVPHistory is set once the popup has been
                // opened.
                SceneSys.JPage.obj.OpenPopup("PopupPVPHistory");
                if(Info.puPVPHistory != null)
                    Info.puPVPHistory.SetData(sArenaPoint, sWin, sLose, sLead);
            }

            if (AndroidGooglePlus.Obj.IsValid())
            {
                AndroidGooglePlus.Obj.SubmitScore(JData.GoogleService.m_strLeaderBoardID, sArenaPoint);
            }
            
            return JEvtSys.JError.eFRET_OK;
        }

        /// <summary>
        /// Prepares a PVP match. It records the opponent's nickname, leader unit, point and leader
        /// costume in Info, refreshes the PVP key count and opens PopupPVPReady.
        /// </summary>
        protected JEvtSys.JError OnPVPReady_ACK(JEvtSys.JEvent jEvt) {
            short sKeyPVP = 0;
            string strEnemyNick = "-";
            int nEnemyUnitID = -1;
            long nEnemyUnitUID = -1;
            short sCostumeOther = -1;
            short nEnemyPVPPoint = 0;
            jEvt.Read()
                .Get(ref sKeyPVP)
                .Get(ref strEnemyNick)
                .Get(ref nEnemyUnitID)
                .Get(ref nEnemyUnitUID)
                .Get(ref sCostumeOther)
                .Get(ref nEnemyPVPPoint);

            Debug.Log("OnPVPReady_ACK ("+sKeyPVP+")" +
                        "\nTargetNick: " + strEnemyNick +
                        "\nTargetLeaderUnitID: " + nEnemyUnitID +
                        "\nTargetPVPPoint: " + nEnemyPVPPoint+
                        "\nTargetLeaderUnitUID: "+nEnemyUnitUID +
                        "\nTargetLeaderCostumeID: "+sCostumeOther);

            GUIMgr.single.RefreshKeyPVP(sKeyPVP);

            Info.m_strArenaEnemyNick = strEnemyNick;
            // The leader unit ID arrives as an int and is narrowed to short for storage.
            Info.m_sArenaEnemyUnitID = (short)nEnemyUnitID;
            Info.m_nArenaEnemyUnitUID = nEnemyUnitUID;
            Info.m_sArenaEnemyPoint = nEnemyPVPPoint;

            // m_dicCostumeOther is emptied and then holds only the opponent leader's costume,
            // keyed by that unit's UID.
            Info.m_dicCostumeOther.Clear();
            Info.m_dicCostumeOther.Add(nEnemyUnitUID, sCostumeOther);

            SceneSys.JPage.obj.OpenPopup("PopupPVPReady");

            // A PVP battle counter in PlayerPrefs goes up by one for each ready reply, and the
            // achievement receives the new count.
            if (AndroidGooglePlus.Obj.IsValid())
            {
                int nValue = PlayerPrefs.GetInt("google_ach_battle_pvp", 0) + 1;
                PlayerPrefs.SetInt("google_ach_battle_pvp", nValue);
                JData.UpdateGoogleAchieve(JDict.EGoogleAchieveList.eBATTLE_PVP, nValue);
            }

            return JEvtSys.JError.eFRET_OK;
        }

        /// <summary>
        /// Starts a PVP battle with the opponent's full roster, items and costumes, then opens the
        /// Battle scene with is_pvp set.
        /// </summary>
        protected JEvtSys.JError OnPVPStart_ACK(JEvtSys.JEvent jEvt) {
            Dictionary<long, JClass.JPVPUnitInfo> dicMyUnitList = new Dictionary<long, JClass.JPVPUnitInfo>();
            List<JClass.JItemMinInfo> listItemInfo = new List<JClass.JItemMinInfo>();
            Dictionary<long, short> dicCostume = new Dictionary<long, short>();

            jEvt.Read().Get(ref dicMyUnitList).Get(ref listItemInfo).Get(ref dicCostume);

            Info.is_pvp = true;

            // The received collections are stored by reference. The old costume dictionary is
            // cleared before it is replaced, so any other holder of that old instance sees it
            // empty, and the single-entry map from OnPVPReady_ACK is discarded.
            Info.m_dicPVPEnemyUnitList = dicMyUnitList;
            Info.m_listPVPEnemyItemInfo = listItemInfo;
            Info.m_dicCostumeOther.Clear();
            Info.m_dicCostumeOther = dicCostume;
            SceneSys.SceneMgr.single.OpenScene("Battle");

            return JEvtSys.JError.eFRET_OK;
        }

        /// <summary>
        /// Ends a PVP battle. It reads the result, updates the level-up flag and the PVP key count,
        /// prepares the hidden result popup in World.resultPage, then empties the opponent data in
        /// Info.
        /// </summary>
        protected JEvtSys.JError OnPVPFinish_ACK(JEvtSys.JEvent jEvt) {
            int nLastEnemyHP = 0;
            int nEarnedPoint = 0;
            short sNowPVPPoint = 0;
            short sEnemyUnitID = 0;
            int nCalcRankingPoint = 0;
            bool bBuyLevelUp = false;

            short sNowPVPKey = 0;

            // Field order is last enemy HP, earned point, new PVP point, enemy unit ID, ranking
            // point, level-up flag, then PVP key count.
            jEvt.Read()
                .Get(ref nLastEnemyHP)
                .Get(ref nEarnedPoint)
                .Get(ref sNowPVPPoint)
                .Get(ref sEnemyUnitID)
                .Get(ref nCalcRankingPoint)
                .Get(ref bBuyLevelUp)
                .Get(ref sNowPVPKey);

            SceneSys.JPage.obj.CloseChatBox();
            Info.bLvUpState=bBuyLevelUp;
            GUIMgr.single.RefreshKeyPVP(sNowPVPKey);

            PopupPVPResult res = (PopupPVPResult)SceneSys.JPage.obj.OpenPopup("PopupPVPResult");
            res.gameObject.SetActive(false);
            WorldSys.World.single.resultPage = res;
            // SetInfo receives only plain values, so clearing the enemy collections afterward does
            // not change what it was given.
            res.SetInfo(nEarnedPoint, sEnemyUnitID, sNowPVPPoint, nCalcRankingPoint);
            Info.m_dicCostumeOther.Clear();
            Info.m_dicPVPEnemyUnitList.Clear();
            Info.m_listPVPEnemyItemInfo.Clear();
            return JEvtSys.JError.eFRET_OK;
        }

        /// <summary>
        /// Applies dynamic account data: the adventure key count, the fast battle and adventure
        /// compass remaining seconds, the guild info and the event sales.
        /// </summary>
        protected JEvtSys.JError OnDynamicDataUpdate_ACK(JEvtSys.JEvent jEvt) {
            short sKeyAdv = 0;
            int nFastBattleRemainSec = 0;
            JClass.JGuildDynamicInfo guildInfo = new JClass.JGuildDynamicInfo();
            int nAdvCompRemainSec = 0;
            List<JClass.JEventSaleInfo> listSaleInfo = new List<JClass.JEventSaleInfo>();
            jEvt.Read()
                .Get(ref sKeyAdv)
                .Get(ref nFastBattleRemainSec)
                .Get(ref guildInfo)
                .Get(ref nAdvCompRemainSec)
                .Get(ref listSaleInfo);
            Info.m_nAdvRemainSec = nAdvCompRemainSec;
            GUIMgr.single.RefreshKeyAdv(sKeyAdv);
            Info.jAccountInfo.m_nFastBattleRemainTime = nFastBattleRemainSec;

            Info.jAccountInfo.m_jGuildInfo = guildInfo;
            Info.bJoinGuild = false;
            // bJoinGuild is reset to false and set to true only when the guild UID differs from
            // -1.
            if(Info.jAccountInfo.m_jGuildInfo.m_nGuildUID != -1)
            {
                Info.bJoinGuild = true;
            }

            // The sale list is rebuilt and keeps only entries with positive remaining seconds;
            // saleListRefreshSec records Time.realtimeSinceStartup at the moment of the rebuild.
            Info.jAccountInfo.m_listSaleInfo.Clear();
            foreach (var sale in listSaleInfo)
            {
                if (sale.m_nRemainSec > 0)
                    Info.jAccountInfo.m_listSaleInfo.Add(sale);
            }
            Info.saleListRefreshSec = Time.realtimeSinceStartup;

            // The shop's sale icon refreshes only while the scene manager is in the Shop state and
            // the shop page is referenced.
            if (SceneSys.SceneMgr.single.GetState() == SceneSys.SceneMgr.EState.Shop && Info.pgShop != null)
            {
                Info.pgShop.RefreshSaleEventIcon();
            }
            return JEvtSys.JError.eFRET_OK;
        }

        /// <summary>
        /// Begins a cubic purchase through JBillingMgr, using the product value sent by the server
        /// as the product identifier string. Each failure shows UI0340 with its own argument, "2"
        /// when billing is not initialised and "3" when StartPurchase fails, and returns
        /// eFRET_FAILED.
        /// </summary>
        protected JEvtSys.JError OnCubicChargeStart_ACK(JEvtSys.JEvent jEvt) {
            int nCubicProductValue = 0;

            jEvt.Read()
                .Get(ref nCubicProductValue);

            if (!JBillingMgr.Obj.IsInit())
            {
                Debug.LogWarning("OnCubicChargeStart_ACK Billing Not Init");
                SceneSys.JPage.obj.MsgBoxConfirm(
                    Strings.GetSTR("UI0340", "2")
                );
                return JEvtSys.JError.eFRET_FAILED;
            }

            if (!JBillingMgr.Obj.StartPurchase(nCubicProductValue.ToString()))
            {
                SceneSys.JPage.obj.MsgBoxConfirm(
                   Strings.GetSTR("UI0340", "3")
                );
                return JEvtSys.JError.eFRET_FAILED;
            }
            return JEvtSys.JError.eFRET_OK;
        }

        /// <summary>
        /// Finishes a cubic purchase. The reply carries the new cubic total and a gold-exceed flag.
        /// When the total rose, the purchase is logged to FB.AppEvents and MATSDK; the cubic
        /// display then refreshes and a confirmation is shown.
        /// </summary>
        protected JEvtSys.JError OnCubicChargeFinish_ACK(JEvtSys.JEvent jEvt) {
            int nChargeAmount = 0;
            bool bGoldExceed = false;
            jEvt.Read()
                .Get(ref nChargeAmount)
                .Get(ref bGoldExceed);

            // The bought amount is the new total minus the stored one. Example: a stored 100 and a
            // reply of 600 give 500, and the analytics run only when this value is positive.
            int nBuyCubicAmount = nChargeAmount - (int)Info.jAccountInfo.m_nCubic;
            if (nBuyCubicAmount > 0)
            {
                float fUserPayment = 0;
                // The price comes from the first shop entry enumerated whose product value equals
                // the bought amount and whose type is eCashCharge; if no entry matches,
                // fUserPayment stays 0 and 0 is logged.
                foreach (KeyValuePair<string, JDict.JDictShopInfo> jShopInfoPair in JData.Shop.m_dicShopInfo)
                {
                    if (jShopInfoPair.Value.m_nProductValue != nBuyCubicAmount)
                        continue;

                    if (jShopInfoPair.Value.m_eShopType != JClass.EShopType.eCashCharge)
                        continue;

                    fUserPayment = jShopInfoPair.Value.m_fRequirePrice;
                    break;
                }

                FB.AppEvents.LogEvent(FB.AppEventName.Purchased, fUserPayment);

                // Both user ID setters receive the account mail; the Facebook ID is passed only
                // when it is longer than 3 characters.
                MATSDK.MATBinding.SetUserId(Info.jAccountInfo.m_strMail);
                MATSDK.MATBinding.SetGoogleUserId(Info.jAccountInfo.m_strMail);
                if (Info.jAccountInfo.m_strFacebookID.Length > 3)
                {
                    MATSDK.MATBinding.SetFacebookUserId(Info.jAccountInfo.m_strFacebookID);
                }
                // The purchase event reuses MATBinding.m_cLastMATItem for its item, revenue and
                // advertiser reference, with the currency fixed to USD.
                MATSDK.MATEvent purchaseEvent = new MATSDK.MATEvent("purchase");
                MATSDK.MATItem[] itemArray = { MATSDK.MATBinding.m_cLastMATItem };
                purchaseEvent.eventItems = itemArray;
                purchaseEvent.revenue = MATSDK.MATBinding.m_cLastMATItem.revenue;
                purchaseEvent.currencyCode = "USD";
                purchaseEvent.advertiserRefId = MATSDK.MATBinding.m_cLastMATItem.attribute2;

                MATSDK.MATBinding.MeasureEvent(purchaseEvent);
            }

            GUIMgr.single.RefreshCubic(nChargeAmount);

            string strResult = Strings.GetSTR("UI0341");
            // The extra UI0630 line is added when m_bFirstBuyCubic is false or the gold-exceed
            // flag is set, and m_bFirstBuyCubic is then set to true.
            if (!Info.jAccountInfo.m_bFirstBuyCubic || bGoldExceed)
            {
                strResult = strResult + "\n" + Strings.GetSTR("UI0630");
                Info.jAccountInfo.m_bFirstBuyCubic = true;
            }
            SceneSys.JPage.obj.MsgBoxConfirm(strResult);

            return JEvtSys.JError.eFRET_OK;
        }

        /// <summary>
        /// Confirms buying gold with cubic. The reply holds both new balances; the handler updates
        /// the cubic spending achievement, refreshes both displays and shows the UI0443
        /// confirmation naming Info.shop_buying, which is then emptied.
        /// </summary>
        protected JEvtSys.JError OnGoldCharge_ACK(JEvtSys.JEvent jEvt) {
            int cubic, gold;
            cubic = gold = 0;

            jEvt.Read()
                .Get(ref cubic)
                .Get(ref gold);

            // change google achievement data
            if (AndroidGooglePlus.Obj.IsValid())
            {
                // Cubic spent is the stored balance minus the new one, clamped at 0. Example: a
                // stored 300 and a reply of 250 add 50 to google_ach_spend_cubic.
                int nBuyCubic = (int)Info.jAccountInfo.m_nCubic - cubic;
                if (nBuyCubic < 0) nBuyCubic = 0;
                int nValue = PlayerPrefs.GetInt("google_ach_spend_cubic", 0) + nBuyCubic;
                PlayerPrefs.SetInt("google_ach_spend_cubic", nValue);
                JData.UpdateGoogleAchieve(JDict.EGoogleAchieveList.eSPEND_CUBIC, nValue);
            }

            GUIMgr.single.RefreshCubic(cubic);
            GUIMgr.single.RefreshGold(gold);

            SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0443", Info.shop_buying));
            Info.shop_buying = string.Empty;

            return JEvtSys.JError.eFRET_OK;
        }

        /// <summary>
        /// Confirms buying a compass with a currency. byMoneyType and nAmount give the paying
        /// currency's new balance, byEventType says which compass was bought and nKeyValue is its
        /// new key count.
        /// </summary>
        protected JEvtSys.JError OnCompassCharge_ACK(JEvtSys.JEvent jEvt) {
            byte byMoneyType = 0;
            int nAmount = 0;
            byte byEventType = 0;
            int nKeyValue = 0;

            jEvt.Read()
                .Get(ref byMoneyType)
                .Get(ref nAmount)
                .Get(ref byEventType)
                .Get(ref nKeyValue);

            // change google achievement data
            if (AndroidGooglePlus.Obj.IsValid() && byMoneyType == (byte)JClass.EMoneyType.eCubic)
            {
                // Spending is tracked only when the paying currency is cubic, using the same
                // clamped difference as OnGoldCharge_ACK.
                int nBuyCubic = (int)Info.jAccountInfo.m_nCubic - nAmount;
                if (nBuyCubic < 0) nBuyCubic = 0;
                int nValue = PlayerPrefs.GetInt("google_ach_spend_cubic", 0) + nBuyCubic;
                PlayerPrefs.SetInt("google_ach_spend_cubic", nValue);
                JData.UpdateGoogleAchieve(JDict.EGoogleAchieveList.eSPEND_CUBIC, nValue);
            }

            Info.SetMoney((JClass.EMoneyType)byMoneyType, nAmount);

            // Each compass type increments its own purchase counter and refreshes its key display;
            // an event type that matches none of the four cases changes neither.
            switch ((JClass.EMoneyType)byEventType)
            {
                case JClass.EMoneyType.eAdvCompass:
                    ++Info.jAccountInfo.m_byAdvCompBuyCount;
                    GUIMgr.single.RefreshKeyAdv((short)nKeyValue);
                    break;
                case JClass.EMoneyType.eBossCompass:
                    ++Info.jAccountInfo.m_byBossCompBuyCount;
                    GUIMgr.single.RefreshKeyBoss((short)nKeyValue);
                    break;
                case JClass.EMoneyType.eDimCompass:
                    ++Info.jAccountInfo.m_byDimCompBuyCount;
                    GUIMgr.single.RefreshKeyDim((short)nKeyValue);
                    break;
                case JClass.EMoneyType.ePvpCompass:
                    ++Info.jAccountInfo.m_byPvpCompBuyCount;
                    GUIMgr.single.RefreshKeyPVP((short)nKeyValue);
                    break;
            }
            if(Info.pgShop != null)
                Info.pgShop.Refresh();

            SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0443", Info.shop_buying));
            Info.shop_buying = string.Empty;

            return JEvtSys.JError.eFRET_OK;
        }

        /// <summary>
        /// Confirms buying fast battle time. It sets the paying currency's balance, stores the new
        /// remaining time and shows the UI0443 confirmation before emptying Info.shop_buying.
        /// </summary>
        protected JEvtSys.JError OnFastBattleCharge_ACK(JEvtSys.JEvent jEvt) {
            int nAmount = 0;
            int nFastBattleRemainTime = 0;
            byte byMoneyType = 0;

            jEvt.Read()
                .Get(ref nAmount)
                .Get(ref nFastBattleRemainTime)
                .Get(ref byMoneyType);

            Info.SetMoney((JClass.EMoneyType)byMoneyType, nAmount);
            Info.jAccountInfo.m_nFastBattleRemainTime = nFastBattleRemainTime;

            SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0443", Info.shop_buying));
            Info.shop_buying = string.Empty;

            return JEvtSys.JError.eFRET_OK;
        }

        /// <summary>
        /// Refreshes the friend page if it is referenced, and updates the friend-count achievement
        /// with the list size whether or not the page exists.
        /// </summary>
        protected JEvtSys.JError OnFriendList_ACK(JEvtSys.JEvent jEvt) {
            List<JClass.JFriendInfo> listFriendInfo = new List<JClass.JFriendInfo>();
            jEvt.Read().Get(ref listFriendInfo);
            if (Info.pgFriendList != null)
            {
                Info.pgFriendList.RefreshGameFriendList(listFriendInfo);
            }

            JData.UpdateGoogleAchieve(JDict.EGoogleAchieve.eFRIEND_COUNT, listFriendInfo.Count);
            return JEvtSys.JError.eFRET_OK;
        }

        /// <summary>
        /// Recommended players are shown through the same list display on the friend page.
        /// </summary>
        protected JEvtSys.JError OnFriendListRecommend_ACK(JEvtSys.JEvent jEvt) {
            List<JClass.JFriendInfo> listFriendInfo = new List<JClass.JFriendInfo>();
            jEvt.Read().Get(ref listFriendInfo);
            if (Info.pgFriendList)
            {
                Info.pgFriendList.RefreshGameFriendList(listFriendInfo);
            }
            return JEvtSys.JError.eFRET_OK;
        }

        /// <summary>
        /// The incoming and outgoing request lists are both shown through the PageFriendList on the
        /// current page, and only if that page has the component.
        /// </summary>
        protected JEvtSys.JError OnFriendListReqToMe_ACK(JEvtSys.JEvent jEvt) {
            List<JClass.JFriendInfo> listFriendInfo = new List<JClass.JFriendInfo>();
            jEvt.Read().Get(ref listFriendInfo);
            PageFriendList res = SceneSys.JPage.obj.GetCurPage().GetComponent<PageFriendList>();
            if (res)
                res.RefreshGameFriendList(listFriendInfo);
            return JEvtSys.JError.eFRET_OK;
        }

        protected JEvtSys.JError OnFriendListReqByMe_ACK(JEvtSys.JEvent jEvt) {
            List<JClass.JFriendInfo> listFriendInfo = new List<JClass.JFriendInfo>();
            jEvt.Read().Get(ref listFriendInfo);
            PageFriendList res = SceneSys.JPage.obj.GetCurPage().GetComponent<PageFriendList>();
            if (res)
                res.RefreshGameFriendList(listFriendInfo);
            return JEvtSys.JError.eFRET_OK;
        }

        protected JEvtSys.JError OnFriendNickSearch_ACK(JEvtSys.JEvent jEvt) {
            List<JClass.JFriendInfo> listFriendInfo = new List<JClass.JFriendInfo>();
            jEvt.Read().Get(ref listFriendInfo);
            PageFriendList res = SceneSys.JPage.obj.GetCurPage().GetComponent<PageFriendList>();
            if ( res )
            {
                res.RefreshGameFriendList(listFriendInfo);
                // An empty search result also turns on the empty-search description.
                if (listFriendInfo.Count == 0)
                    res.ActiveEmptySearchDesc(true);
                    
            }
            return JEvtSys.JError.eFRET_OK;
        }

        /// <summary>
        /// Removes the requested player from the friend page's list and reports the eFriendReq
        /// tutorial check, which runs whether or not the page is referenced.
        /// </summary>
        protected JEvtSys.JError OnFriendReq_ACK(JEvtSys.JEvent jEvt) {
            int nPlayerUID = -1;
            jEvt.Read().Get(ref nPlayerUID);

            if ( Info.pgFriendList )
            {
                Info.pgFriendList.RemoveItemList(nPlayerUID);
            }
            SceneSys.JTuto.obj.Check(JDict.ETutoCheck.eFriendReq, "");
            return JEvtSys.JError.eFRET_OK;
        }

        /// <summary>
        /// Selling units by grade works like OnUnitSell_ACK but removes every UID in the list; the
        /// message still shows one total gain computed from the new gold balance.
        /// </summary>
        protected JEvtSys.JError OnUnitSellByGrade_ACK(JEvtSys.JEvent jEvt)
        {
            List<long> listUnitUID = new List<long>();
            int gold = 0;

            jEvt.Read().Get(ref listUnitUID).Get(ref gold);
            var addedGold = gold - (int)Info.jAccountInfo.m_nGold;
            GUIMgr.single.RefreshGold(gold);

            foreach (long llUnitUID in listUnitUID)
            {
                Info.UnitRemove(llUnitUID);
            }
            if (Info.pgUnitList != null)
            {
                Info.pgUnitList.ChangeStateNormal();
            }

            SceneSys.JPage.obj.MsgBoxConfirm(
                Strings.GetSTR("UI0599", Strings.GetSTR("UI0015"), addedGold.ToString())
            );

            return JEvtSys.JError.eFRET_OK;
        }

        /// <summary>
        /// Selling items by grade removes every listed item UID before refreshing gold; PageItem
        /// returns to its normal state only if GetPageComponent finds it.
        /// </summary>
        protected JEvtSys.JError OnItemSellByGrade_ACK(JEvtSys.JEvent jEvt)
        {
            List<long> listItemUID = new List<long>();
            int gold = 0;

            jEvt.Read().Get(ref listItemUID).Get(ref gold);
            var addedGold = gold - (int)Info.jAccountInfo.m_nGold;
            foreach (long llItemUID in listItemUID)
            {
                Info.jAccountInfo.m_dictItem.Remove(llItemUID);
            }

            GUIMgr.single.RefreshGold(gold);
            PageItem pgItem = SceneSys.JPage.obj.GetPageComponent<PageItem>();
            if (pgItem != null)
            {
                pgItem.ChangeStateNormal();
            }

            SceneSys.JPage.obj.MsgBoxConfirm(
                Strings.GetSTR("UI0599", Strings.GetSTR("UI0013"), addedGold.ToString())
            );

            return JEvtSys.JError.eFRET_OK;
        }

        protected JEvtSys.JError OnDailyCubicPackageBuyStart_ACK(JEvtSys.JEvent jEvt) {
            // Same billing start as a cubic charge; JBillingMgr already knows the purchase is the daily package.
            return OnCubicChargeStart_ACK(jEvt);
        }

        /// <summary>
        /// Confirms a daily package purchase. It refreshes the cubic display, stores the remaining
        /// day count through RefreshDailyCubic and shows UI0341.
        /// </summary>
        protected JEvtSys.JError OnDailyCubicPackageBuyFinish_ACK(JEvtSys.JEvent jEvt) {
            int nCubic = 0;
            byte byRemainDay = 0;
            jEvt.Read()
                .Get(ref nCubic)
                .Get(ref byRemainDay);

            GUIMgr.single.RefreshCubic(nCubic);
            RefreshDailyCubic(byRemainDay);
            SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0341"));

            return JEvtSys.JError.eFRET_OK;
        }

        /// <summary>
        /// Confirms a daily cubic receipt; unlike the purchase reply it sets m_bDailyCubicReceipt
        /// and shows no message.
        /// </summary>
        protected JEvtSys.JError OnDailyCubicReceipt_ACK(JEvtSys.JEvent jEvt) {
            int nCubic = 0;
            byte byRemainDay = 0;
            jEvt.Read()
                .Get(ref nCubic)
                .Get(ref byRemainDay);

            GUIMgr.single.RefreshCubic(nCubic);
            Info.jAccountInfo.m_bDailyCubicReceipt = true;
            RefreshDailyCubic(byRemainDay);

            return JEvtSys.JError.eFRET_OK;
        }

        /// <summary>
        /// Shared by both daily cubic replies. It stores the remaining day count in the account,
        /// then refreshes the daily cubic popup and the home page, each only if it is referenced.
        /// </summary>
        protected void RefreshDailyCubic(byte byRemainDay)
        {
            Info.jAccountInfo.m_byRemainDay = byRemainDay;
            if (Info.puDailyCubicInfo != null)
            {
                Info.puDailyCubicInfo.RefreshRemainDay();
            }
            if (Info.pgHome != null)
            {
                Info.pgHome.RefreshDailyCubicDay();
            }
        }

    }
}
