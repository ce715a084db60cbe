/*
 * Connects the battle screen's buttons and popups to game actions through the event key registry.
 * Awake registers one handler per event name, and OnDestroy removes the same names, so adding a
 * handler means editing both lists. Handlers read their arguments from the key's cmds and values
 * and act on shared singletons such as WorldSys.World.single, Info and SceneMgr. Many of them
 * create a skill tooltip frame to show a localized message. Some handlers chain to others by
 * passing a registered event name to a yes/no message box or by running a new key by name.
 */
using UnityEngine;

namespace EventSys
{
    public class DispatcherWorld : DispatcherPopup
    {

        public DispatcherWorld()
        {
        }

        override protected void Awake()
        {
            base.Awake();
            _init();
        }

        void _init()
        {
            // skip_tutorial_battle_confirm and show_pvp_result are also the names passed to
            // message boxes below, so renaming either means changing both places.
            EventSys.EventKey.RegisterRunable("use_skill", EventUseSkill);
            EventSys.EventKey.RegisterRunable("push_targeting", EventPushTargeting);
            EventSys.EventKey.RegisterRunable("skip_tutorial_battle", EventSkipTutorialBattle);
            EventSys.EventKey.RegisterRunable("skip_tutorial_battle_confirm", EventSkipTutorialBattleConfirm);
            EventSys.EventKey.RegisterRunable("boost_on", EventBoostOn);
            EventSys.EventKey.RegisterRunable("boost_off", EventBoostOff);
            EventSys.EventKey.RegisterRunable("menu_in_battle", EventShowMenu);
            EventSys.EventKey.RegisterRunable("toggle_auto", EventToggleAuto);
            EventSys.EventKey.RegisterRunable("story_talk_click", EventStoryTalkClick);
            EventSys.EventKey.RegisterRunable("item_slot_clicked", EventItemSlotClicked);
            EventSys.EventKey.RegisterRunable("show_pvp_result", EventShowPVPResult);
            EventSys.EventKey.RegisterRunable("dungeon_replay", EventDunReplay);
            EventSys.EventKey.RegisterRunable("dungeon_go_next", EventDunGoNext);
            EventSys.EventKey.RegisterRunable("dungeon_go_before", EventDunGoBefore);
            EventSys.EventKey.RegisterRunable("dungeon_back_home", EventDunBackHome);
            EventSys.EventKey.RegisterRunable("dungeon_skip_showing", EventDungeonSkipShowing);
            EventSys.EventKey.RegisterRunable("helper_clicked", EventHelperClicked);
            EventSys.EventKey.RegisterRunable("boss_skip_showing", EventBossSkipShowing);
            EventSys.EventKey.RegisterRunable("weekly_skip_showing", EventWeeklySkipShowing);
            EventSys.EventKey.RegisterRunable("pvp_skip_showing", EventPVPSkipShowing);
            EventSys.EventKey.RegisterRunable("guildraid_skip_showing", EventGuildRaidSkipShowing);
            EventSys.EventKey.RegisterRunable("worldboss_skip_showing", EventWorldBossSkipShowing);
        }

        override protected void OnDestroy()
        {
            base.OnDestroy();
            EventSys.EventKey.UnregisterRunable("use_skill");
            EventSys.EventKey.UnregisterRunable("push_targeting");
            EventSys.EventKey.UnregisterRunable("skip_tutorial_battle");
            EventSys.EventKey.UnregisterRunable("skip_tutorial_battle_confirm");
            EventSys.EventKey.UnregisterRunable("boost_on");
            EventSys.EventKey.UnregisterRunable("boost_off");
            EventSys.EventKey.UnregisterRunable("menu_in_battle");
            EventSys.EventKey.UnregisterRunable("toggle_auto");
            EventSys.EventKey.UnregisterRunable("story_talk_click");
            EventSys.EventKey.UnregisterRunable("item_slot_clicked");
            EventSys.EventKey.UnregisterRunable("show_pvp_result");
            EventSys.EventKey.UnregisterRunable("dungeon_replay");
            EventSys.EventKey.UnregisterRunable("dungeon_go_next");
            EventSys.EventKey.UnregisterRunable("dungeon_go_before");
            EventSys.EventKey.UnregisterRunable("dungeon_back_home");
            EventSys.EventKey.UnregisterRunable("dungeon_skip_showing");
            EventSys.EventKey.UnregisterRunable("helper_clicked");
            EventSys.EventKey.UnregisterRunable("boss_skip_showing");
            EventSys.EventKey.UnregisterRunable("weekly_skip_showing");
            EventSys.EventKey.UnregisterRunable("pvp_skip_showing");
            EventSys.EventKey.UnregisterRunable("guildraid_skip_showing");
            EventSys.EventKey.UnregisterRunable("worldboss_skip_showing");
        }

        /// <summary>
        /// cmds[0] is the unit UID and cmds[1] the skill slot. A tap toggles the skill: a started
        /// skill is ignored, a reserved one is cancelled unless targeting is in progress, and an
        /// unreserved one with charge is pushed and queued.
        /// </summary>
        void EventUseSkill(Transform transUnit, EventKey key)
        {
            UnitSys.UnitBattle unit = WorldSys.World.single.GetUnitByUID(int.Parse(key.cmds[0]));
            int skillIdx = int.Parse(key.cmds[1]);
            UnitSys.StateSkill skill = unit.stateSkill[skillIdx];

            if (skill.started) return;

            // 예약 취소.
            if (skill.reserved)
            {
                // targeting 중에는 예약 취소 못함.
                if (WorldSys.World.single.state == WorldSys.StateBattle.Targeting) return;

                // ani event 취소.
                WorldSys.World.single.CancelAction(unit, skill.evt);
                // Clearing reserved after CancelAction lets the next tap reserve the skill again.
                skill.reserved = false;
                return;
            }

            if (skill.charged == 0) return;

            skill.Push();

            // Skill slots map onto consecutive animation categories starting at A1, so slot 0
            // queues A1 and slot 1 the category after it; the current charge is passed along.
            WorldSys.World.single.AddAction(unit, UnitSys.AniCat.A1 + skillIdx, skill.charged);

            // The tutorial is notified only after a skill is actually queued, not on a cancel or a
            // zero charge.
            SceneSys.JTuto.obj.Check(JDict.ETutoCheck.eUseSkill, string.Empty);
        }

        void EventPushTargeting(Transform transUnit, EventKey key)
        {
            // A values[0] of exactly 1 requests targeting, and any other value ends it.
            if (key.values[0] == 1.0f)
            {
                // 이동 중이라면 애니메이션이 끝날때 targeting state로 진입.
                WorldSys.World.single.pushTargeting = true;
            }
            else
            {
                // targeting 중이라면 targeting state에서 탈출.
                WorldSys.World.single.EndTargeting();
            }
        }

        void EventSkipTutorialBattle(Transform transUnit, EventKey key)
        {
            // The skip prompt appears only once the tutorial records a skill use. A yes answer
            // fires the skip_tutorial_battle_confirm key handled below.
            if (SceneSys.JTuto.obj.isCompleteUseSkill == true)
            {
                // 전투 건너띄기 예/아니오
                SceneSys.JPage.obj.MsgBoxYesorNo(Strings.GetSTR("UI0950"), "skip_tutorial_battle_confirm");
            }
        }

        void EventSkipTutorialBattleConfirm(Transform transUnit, EventKey key)
        {
            Info.TutoBattleDone();
            SceneSys.JTuto.obj.TutoBattleSkip();
            SceneSys.SceneMgr.single.OpenScene("Intro");
        }

        void EventShowMenu(Transform transUnit, EventKey key)
        {
            // Until the tutorial history bit for eMin_inWorld is set, the menu button shows a
            // short tooltip and returns without opening anything.
            if ((SceneSys.JTuto.obj.m_unTutoHistory & (1 << (int)SceneSys.JTuto.TutoStep.eMin_inWorld)) == 0)
            {
                // UI로 버튼들의 역할에 대한 설명을 알려준다.
                GameObject skillTooltip = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("skilltooltip"));
                if (skillTooltip)
                {
                    FrameSkillTooltip cpntSkillTooltip = skillTooltip.GetComponent<FrameSkillTooltip>();
                    cpntSkillTooltip.timer = 0.8f;
                    cpntSkillTooltip.pos = new Vector2(0.0f, 0.0f);
                    cpntSkillTooltip.transform.parent = transUnit.parent;
                    cpntSkillTooltip.transform.localPosition = Vector3.zero;
                    cpntSkillTooltip.transform.localScale = Vector3.one;
                    cpntSkillTooltip.desc = Strings.GetSTR("UI0562");
                }
                return;
            }

            // In PvP the player must confirm first, and a yes answer runs show_pvp_result, handled
            // below.
            if (Info.is_pvp == true)
            {
                // 전투 포기하겠습니까?
                SceneSys.JPage.obj.MsgBoxYesorNo(Strings.GetSTR("UI0184"), "show_pvp_result");
                return;
            }
            // Outside PvP, a throwaway key named try_world_quit is run with a null transform, so
            // whatever handles it must not rely on one.
            new EventSys.EventKey() { key = "try_world_quit" }.Run(null);
        }

        /// <summary>
        /// A missing or empty cmds, or any first command other than on, turns auto battle off.
        /// Turning it on also plays a sound, and either way a tooltip shows the on or off message.
        /// </summary>
        void EventToggleAuto(Transform transUnit, EventKey key)
        {
            bool auto = false;
            if (key.cmds != null)
            {
                auto = (key.cmds.Length > 0 && key.cmds[0] == "on");
            }
            m_defaultPage.GetComponent<PageBattle>().AutoBattle(auto);
            if (auto == true)
            {
                ContainerSys.SoundContainer.single.Play("SkillBuff");
            }
            GameObject skillTooltip = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("skilltooltip"));
            if (skillTooltip)
            {
                FrameSkillTooltip cpntSkillTooltip = skillTooltip.GetComponent<FrameSkillTooltip>();
                cpntSkillTooltip.timer = 3.0f;
                cpntSkillTooltip.pos = new Vector2(0.0f, 40.0f);
                // Assigning parent keeps the world position, so local position and scale are reset
                // afterwards to place the tooltip at the parent's origin.
                cpntSkillTooltip.transform.parent = transUnit.parent;
                cpntSkillTooltip.transform.localPosition = Vector3.zero;
                cpntSkillTooltip.transform.localScale = Vector3.one;
                cpntSkillTooltip.desc = Strings.GetSTR(auto == true ? "UI0519" : "UI0520");
            }
        }

        /// <summary>
        /// Boost is requested even when Info.bBoostEnable is false; that flag only picks which
        /// message the tooltip shows.
        /// </summary>
        void EventBoostOn(Transform transUnit, EventKey key)
        {
            m_defaultPage.GetComponent<PageBattle>().BoostBattle(true);
            ContainerSys.SoundContainer.single.Play("SkillBuff");

            GameObject skillTooltip = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("skilltooltip"));
            if (skillTooltip)
            {
                FrameSkillTooltip cpntSkillTooltip = skillTooltip.GetComponent<FrameSkillTooltip>();
                cpntSkillTooltip.timer = 3.0f;
                cpntSkillTooltip.pos = new Vector2(0.0f, 40.0f);
                cpntSkillTooltip.transform.parent = transUnit.parent;
                cpntSkillTooltip.transform.localPosition = Vector3.zero;
                cpntSkillTooltip.transform.localScale = Vector3.one;
                if (Info.bBoostEnable == false)
                {
                    cpntSkillTooltip.desc = Strings.GetSTR("UI0462");
                }
                else
                {
                    cpntSkillTooltip.desc = Strings.GetSTR("UI0521");   // 배속 전투 2배로.
                }
            }
        }

        void EventBoostOff(Transform transUnit, EventKey key)
        {
            m_defaultPage.GetComponent<PageBattle>().BoostBattle(false);

            GameObject skillTooltip = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("skilltooltip"));
            if (skillTooltip)
            {
                FrameSkillTooltip cpntSkillTooltip = skillTooltip.GetComponent<FrameSkillTooltip>();
                cpntSkillTooltip.timer = 3.0f;
                cpntSkillTooltip.pos = new Vector2(0.0f, 40.0f);
                cpntSkillTooltip.transform.parent = transUnit.parent;
                cpntSkillTooltip.transform.localPosition = Vector3.zero;
                cpntSkillTooltip.transform.localScale = Vector3.one;
                cpntSkillTooltip.desc = Strings.GetSTR("UI0522");   // 배속 전투 해제.
            }
        }

        void EventStoryTalkClick(Transform transUnit, EventKey key)
        {
            SceneSys.JStory.obj.NextTalk();
        }

        void EventItemSlotClicked(Transform transUnit, EventKey key)
        {
        }

        void EventShowPVPResult(Transform transUnit, EventKey key)
        {
            WorldSys.World.single.CompleteBattle(false);
        }

        /// <summary>
        /// Only the reserve id that matches the current dungeon type is set, and the other is
        /// cleared to -1 before the scene closes.
        /// </summary>
        void EventDunReplay(Transform transUnit, EventKey key)
        {
            // 변수 미리 초기화.
            if (Info.m_eCurDunType == JDict.EDunType.eDunElite)
            {
                Info.m_sReserveEliteDunID = Info.m_sCurSelectedEliteDunID;
                Info.m_sReserveDunID = -1;
            }
            else
            {
                Info.m_sReserveDunID = Info.m_sCurSelectedDunID;
                Info.m_sReserveEliteDunID = -1;
            }
            SceneSys.SceneMgr.single.CloseScene();
        }

        /// <summary>
        /// For elite dungeons the difficulty output goes into the local kk and is discarded, so
        /// only the elite id reserve is written. Normal dungeons write both the next difficulty and
        /// the next id into the reserve fields.
        /// </summary>
        void EventDunGoNext(Transform transUnit, EventKey key)
        {
            if (Info.m_eCurDunType == JDict.EDunType.eDunElite)
            {
                JDict.EDunLv kk = JDict.EDunLv.eDUN_ELITE;
                JData.Dungeon.GetNextDungeonInfo(JDict.EDunLv.eDUN_ELITE, Info.m_sCurSelectedEliteDunID, ref kk, ref Info.m_sReserveEliteDunID);
            }
            else
            {
                JData.Dungeon.GetNextDungeonInfo(Info.m_eCurSelectedDunDiff, Info.m_sCurSelectedDunID, ref Info.m_eReserveDunDiff, ref Info.m_sReserveDunID);
            }
            SceneSys.SceneMgr.single.CloseScene();
        }

        /// <summary>
        /// Works like EventDunGoNext but asks for the previous dungeon instead of the next one.
        /// </summary>
        void EventDunGoBefore(Transform transUnit, EventKey key)
        {
            if (Info.m_eCurDunType == JDict.EDunType.eDunElite)
            {
                JDict.EDunLv kk = JDict.EDunLv.eDUN_ELITE;
                JData.Dungeon.GetBeforeDungeon(JDict.EDunLv.eDUN_ELITE, Info.m_sCurSelectedEliteDunID, ref kk, ref Info.m_sReserveEliteDunID);
            }
            else
            {
                JData.Dungeon.GetBeforeDungeon(Info.m_eCurSelectedDunDiff, Info.m_sCurSelectedDunID, ref Info.m_eReserveDunDiff, ref Info.m_sReserveDunID);
            }
            SceneSys.SceneMgr.single.CloseScene();
        }

        /// <summary>
        /// Both reserves are cleared to -1, the same empty value that replay and go-next use for
        /// the reserve they do not set.
        /// </summary>
        void EventDunBackHome(Transform transUnit, EventKey key)
        {
            // 변수 미리 초기화.
            Info.m_sReserveDunID = -1;
            Info.m_sReserveEliteDunID = -1;
            SceneSys.SceneMgr.single.CloseScene();
        }

        /// <summary>
        /// Each skip handler forwards to its result popup only when one is stored in Info;
        /// otherwise the event does nothing.
        /// </summary>
        void EventDungeonSkipShowing(Transform transUnit, EventKey key)
        {
            if (Info.puPVEResult != null) Info.puPVEResult.SkipShowing();
        }

        void EventBossSkipShowing(Transform transUnit, EventKey key)
        {
            if (Info.puBossResult != null) Info.puBossResult.SkipShowing();
        }

        void EventWeeklySkipShowing(Transform transUnit, EventKey key)
        {
            if (Info.puWeeklyResult != null) Info.puWeeklyResult.SkipShowing();
        }

        void EventHelperClicked(Transform transUnit, EventKey key)
        {
            // At least two values are required before anything is built, though the values
            // themselves are not read afterwards.
            if (key.values.Length < 2)
            {
                Debug.LogError("Invalid values size!");
                return;
            }

            GameObject skillTooltip = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("skilltooltip"));
            if (skillTooltip)
            {
                // The tooltip text is assembled from up to three sections: the selected party's
                // leader, the external helper and the guild buff. Each section is added only when
                // its data exists, so the text can end up empty.
                FrameSkillTooltip cpntSkillTooltip = skillTooltip.GetComponent<FrameSkillTooltip>();

                //----------------------------------------------------------------
                string sToolptipMsg = string.Empty;
                //----------------------------------------------------------------
                // 내부 리더(핵심 멤버)
                long key_member_id = Info.GetLeaderUID(Info.m_byteSelectedParty);
                JClass.JUnitInfo jUnitInfo;
                Info.UnitGetInfo(key_member_id, out jUnitInfo);
                short sIngame_name;
                if (jUnitInfo != null)
                {
                    sToolptipMsg += "[ffff00]" + Strings.GetSTR("UI0518");  // 우리 파티 리더!
                    sIngame_name = (short)jUnitInfo.m_sUnitID;

                    // 발동 조건. 
                    JDict.JDictUnitLeaderSkillInfo dictLeaderSkillInfo = JData.GetLeaderSkillInfo(jUnitInfo.m_sLeaderSkillID);
                    if (dictLeaderSkillInfo != null)
                    {
                        int id_cond;
                        // Condition text ids are formed by offset: a condition of 3 gives 268 and
                        // the key UI0268.
                        id_cond = 265 + dictLeaderSkillInfo.m_byteLeaderCondition;
                        sToolptipMsg += "\n\n[ff4400]" + Strings.GetSTR("UI0" + id_cond.ToString()) + "\n[0088ff]" + JData.GetEffectDesc(dictLeaderSkillInfo.m_jEffective);
                    }
                }

                //----------------------------------------------------------------
                // 외부 리더(헬퍼)
                UnitSys.UnitBattle exLeader = null;
                // Guild raid and world boss take the helper from FindCurExternHelper, while every
                // other dungeon type uses unitFriendHelper; either may be null.
                if (Info.m_eCurDunType == JDict.EDunType.eDunGuildRaid ||
                    Info.m_eCurDunType == JDict.EDunType.eDunWorldBoss)
                {
                    exLeader = WorldSys.World.single.FindCurExternHelper();
                }
                else
                {
                    exLeader = WorldSys.World.single.unitFriendHelper;
                }

                if (exLeader != null)
                {
                    // 발동 조건.
                    JDict.JDictUnitLeaderSkillInfo dictLeaderSkillInfo = JData.GetLeaderSkillInfo(exLeader.infoUnit.m_sLeaderSkillID);
                    if (dictLeaderSkillInfo != null)
                    {
                        int id_cond;
                        id_cond = 265 + dictLeaderSkillInfo.m_byteLeaderCondition;
                        // The helper header is added only when leader skill info is found, unlike
                        // the party leader header, which needs only the unit info.
                        sToolptipMsg += "\n\n[ffff00]" + Strings.GetSTR("UI0487");    // 도움 리더!
                        sToolptipMsg += "\n\n[ff4400]" + Strings.GetSTR("UI0" + id_cond.ToString()) + "\n[0088ff]" + JData.GetEffectDesc(dictLeaderSkillInfo.m_jEffective);
                    }
                }

                //----------------------------------------------------------------
                // 길드 버프
                if (Info.bJoinGuild == true && Info.bGuildBuffEnable == true && Info.jAccountInfo.m_jGuildInfo.m_strGuildBuffID.Length > 0)
                {
                    // 버프 번호, 퍼센트, 명칭, 풀 네임.
                    string str_gid;
                    float fPercent = 0f;
                    // Reached only when the account is in a guild, the buff is enabled and a buff
                    // id is set. The percent is the first effect value times 100, so 0.05 gives 5,
                    // and it stays 0 if the effect info is missing.
                    str_gid = Info.jAccountInfo.m_jGuildInfo.m_strGuildBuffID;

                    JDict.JDictBuffEffectInfo Effect_Info = JData.GetEffectInfo(str_gid);

                    if (Effect_Info != null)
                        fPercent = Effect_Info.listEffectiveness[0].m_fValue * 100.0f;

                    string sName, sFullName;
                    sName = Strings.GetSTR(JData.Guild.GetGuildBuffName(str_gid));
                    sFullName = Strings.GetSTR("UI0769", fPercent.ToString());

                    sToolptipMsg += "\n\n[ffff00]" + Strings.GetSTR("UI0793");
                    sToolptipMsg += "\n\n[ff4400]" + Strings.GetSTR("UI0794");
                    sToolptipMsg += "\n[0088ff]" + sName + " " + sFullName;
                }

                cpntSkillTooltip.desc = sToolptipMsg;

                cpntSkillTooltip.timer = 5.0f;
                cpntSkillTooltip.pos = new Vector2(0.0f, 40.0f);
                // Unlike the other tooltips, this one is parented to the clicked transform itself
                // rather than to its parent, and its timer is 5 instead of 3.
                cpntSkillTooltip.transform.parent = transUnit;
                cpntSkillTooltip.transform.localPosition = new Vector3(0f, 0f, 0f);
                cpntSkillTooltip.transform.localScale = Vector3.one;
            }
        }

        void EventPVPSkipShowing(Transform transUnit, EventKey key)
        {
            if (Info.puPVPResult != null) Info.puPVPResult.SkipShowing();
        }

        void EventGuildRaidSkipShowing(Transform transUnit, EventKey key)
        {
            if (Info.puGuildRaidResult != null) Info.puGuildRaidResult.SkipShowing();
        }

        void EventWorldBossSkipShowing(Transform transUnit, EventKey key)
        {
            if (Info.puWorldBossResult != null) Info.puWorldBossResult.SkipShowing();
        }
    }
}
