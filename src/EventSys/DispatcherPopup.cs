/*
 * Routes named UI events from the scene's popups to handlers. Awake runs the common app setup,
 * registers each handler under a string key through EventKey, then resets pages if a scene manager
 * exists, and OnDestroy removes the same keys. Start hands the inspector-set default page to the
 * page manager, and Update forwards each frame to DispatcherCommon. Handlers get the transform
 * that raised the event and the EventKey, read their arguments from its cmds strings or values
 * array, and act through shared static state in Info, the page manager's message boxes and network
 * requests. Subclasses extend the lifecycle methods and reuse StartBilling for paid purchases.
 */
using System;
using UnityEngine;
using Message_Info;

namespace EventSys
{
    /// <summary>
    /// Base for the scene dispatchers; the shown subclasses call the base lifecycle method first,
    /// so the shared keys are registered before their own and removed before theirs.
    /// </summary>
    public class DispatcherPopup : MonoBehaviour
    {
		/// <summary>
		/// Assigned in the inspector; Start logs an error when it is null and otherwise passes it
		/// to the page manager, if one exists.
		/// </summary>
		public GUIPage m_defaultPage;			// 기본 페이지

		protected bool mShowNetworkEventLog_toggle = true;
		public bool mShowNetworkEventLog = true;

        /// <summary>
        /// Two-step state for the elite dungeon reset: set when the confirm handler first asks
        /// about remaining clears, cleared when the second pass sends the buy request, and reset at
        /// the start of each new reset flow.
        /// </summary>
        private bool bEliteRemainCntConfirm;

        protected virtual void Awake()
        {
            // Common app setup runs before any handler is registered.
            DispatcherCommon.InitApp();

            _init();

            // Unity's bool test on the singleton skips the reset when there is no scene manager.
            if (SceneSys.SceneMgr.single)
            {
                SceneSys.SceneMgr.single.PageReset();
            }
        }

        /// <summary>
        /// Private and not virtual, so a subclass's own _init is a separate method; base.Awake runs
        /// this one before the subclass adds its keys.
        /// </summary>
        private void _init()
        {
            EventKey.RegisterRunable("messagebox", EventMessageBox);
            EventKey.RegisterRunable("change_chat_channel", EventChangeChatChannel);
            EventKey.RegisterRunable("shop_open", EventShopOpen);
            EventKey.RegisterRunable("shop_item_confirm", EventShopItemConfirm);
            EventKey.RegisterRunable("chat_mode_change", EventChatModeChange);
            EventKey.RegisterRunable("click_locked", EventClickLocked);
            EventKey.RegisterRunable("show_next_unit", EventShowNextUnit);
            EventKey.RegisterRunable("check_normal_chat_alarm_hide", EventCheckNormalChatAlarmHide);
            EventKey.RegisterRunable("daily_cubic_receive", EventDailyCubicReceive);
            EventKey.RegisterRunable("daily_cubic_buy", EventDailyCubicBuy);
            EventKey.RegisterRunable("not_opened_yet", EventNotOpenedYet);
            EventKey.RegisterRunable("tooltip_key_info", EventTooltipKeyInfo);
            EventKey.RegisterRunable("elite_dun_clear_cnt_init", EventEliteDunClearCntInit);
            EventKey.RegisterRunable("elite_dun_clear_cnt_init_confirm", EventEliteDunClearCntInitConfirm);
            EventKey.RegisterRunable("help_open_popup", EventHelpOpenPopup);
            EventKey.RegisterRunable("help_change_category", EventHelpChangeCategory);
            EventKey.RegisterRunable("help_change_section", EventHelpChangeSection);
            // The first cmd string is parsed as the achievement id; short.Parse throws on
            // non-numeric text or a value outside the short range, such as "40000".
            EventKey.RegisterRunable("get_achieve_reward", (t, k) => JNetSys.JNetClient.Obj.AchieveGetReward_REQ(short.Parse(k.cmds[0])));
        }

        protected virtual void Start()
        {
			if ( m_defaultPage != null ) {
				if ( SceneSys.JPage.obj ) {
					SceneSys.JPage.obj.SetDefaultPage(m_defaultPage);
				}
			}
			else {
				Debug.LogError("m_defaultPage not setted!");
			}
    	}

        protected virtual void Update()
        {
            DispatcherCommon.Update();
        }

        /// <summary>
        /// Must list every key registered in _init; a key left out stays mapped to this component's
        /// handler after it is destroyed.
        /// </summary>
        protected virtual void OnDestroy()
        {
            EventKey.UnregisterRunable("messagebox");
            EventKey.UnregisterRunable("change_chat_channel");
            EventKey.UnregisterRunable("shop_open");
            EventKey.UnregisterRunable("shop_item_confirm");
            EventKey.UnregisterRunable("chat_mode_change");
            EventKey.UnregisterRunable("click_locked");
            EventKey.UnregisterRunable("show_next_unit");
            EventKey.UnregisterRunable("check_normal_chat_alarm_hide");
            EventKey.UnregisterRunable("daily_cubic_receive");
            EventKey.UnregisterRunable("daily_cubic_buy");
            EventKey.UnregisterRunable("not_opened_yet");
            EventKey.UnregisterRunable("tooltip_key_info");
            EventKey.UnregisterRunable("elite_dun_clear_cnt_init");
            EventKey.UnregisterRunable("elite_dun_clear_cnt_init_confirm");
            EventKey.UnregisterRunable("help_open_popup");
            EventKey.UnregisterRunable("help_change_category");
            EventKey.UnregisterRunable("help_change_section");
            EventKey.UnregisterRunable("get_achieve_reward");
        }

        private void EventMessageBox(Transform transUnit, EventKey key)
        {
            // The first cmd string is shown as given, without a Strings lookup.
            SceneSys.JPage.obj.MsgBoxConfirm(key.cmds[0]);
        }

        private void EventChangeChatChannel(Transform transUnit, EventKey key)
        {
            // A current channel of -1 takes a separate path: a system line is added to the chat
            // log, the popup closes, the large chat box is refreshed if it is open, and a chat
            // login request is sent instead of a channel change.
            if (Info.sCurChatChannel == -1)
            {
                Info.listChatContent.Add(new Info.ChatContent(Info.ChatFrom.System, Strings.GetSTR("UI0129")));
                SceneSys.JPage.obj.ClosePopup();

                PopupChatLargeBox pgChat = SceneSys.JPage.obj.GetPageComponent<PopupChatLargeBox>();
			    if ( pgChat ) {
                    pgChat.RefreshChatChannel();
                    pgChat.RefreshChatBox();
                }

                JNetSys.JChatNetClient.Obj.Login_REQ(Info.jAccountInfo.m_nAccountUID);
                return;
            }

            short sChangeChannel = 0;
            // Without the change-channel popup no input is read, and the request goes out for
            // channel 0.
            if (Info.puChangeChatChannel)
            {
                string strValue = Info.puChangeChatChannel.uiInput.value;
                // The input field is cleared before validation, so a rejected entry has to be
                // typed again.
                Info.puChangeChatChannel.uiInput.value = string.Empty;
                // Int16.Parse throws on non-digit text or on a number above 32767.
                if (0 < strValue.Length)
                    sChangeChannel = Int16.Parse(strValue);

                if (strValue.Length == 0)
                {
                    SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0094"));
                    return;
                }

                if (sChangeChannel == Info.sCurChatChannel)
                {
                    SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0108"));
                    return;
                }

                // Example: with a maximum of 20, an entry of 21 is refused and 20 passes.
                if (sChangeChannel > Info.sMaxChatChannel)
                {
                    SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0105"));
                    return;
                }

                sChangeChannel = Int16.Parse(strValue);
            }

            // The popup closes before the change request is sent.
            SceneSys.JPage.obj.ClosePopup();
            JNetSys.JChatNetClient.Obj.ChangeChannel_REQ(sChangeChannel);
        }

        private void EventShopOpen(Transform transUnit, EventKey key)
        {
            // The category from values[0] is stored in Info, where the shop dispatcher reads and
            // compares it.
            Info.shop_category = (int)key.values[0];
            SceneSys.SceneMgr.single.OpenScene("Shop");
        }

        private void EventShopItemConfirm(Transform transUnit, EventKey key) {
            if ( Info.puShopItemBuy != null ) {
                Info.puShopItemBuy.ShowNextItem();
            }
        }

        private void EventShowNextUnit(Transform transUnit, EventKey key)
        {
            if (Info.puBuyUnit != null)
            {
                Info.puBuyUnit.ShowNextUnit();
            }
        }

        private void EventChatModeChange(Transform transUnit, EventKey key) {
            // Any cmd other than normal or guild leaves eMax, which then goes to ChangeChatTab
            // unless the current tab is already eMax.
            Info.EChatTabType eChatModeType = Info.EChatTabType.eMax;
            switch (key.cmds[0]) {
                case "normal": eChatModeType = Info.EChatTabType.eChatNormal; break;
                case "guild" : eChatModeType = Info.EChatTabType.eChatGuild; break;
                default :
                    break;
            }

            // Already on that tab, so there is nothing to switch.
            if (Info.eCurChatTabType == eChatModeType) return;

            Info.puChatLargeBox.ChangeChatTab(eChatModeType);
        }

        private void EventClickLocked(Transform transUnit, EventKey key)
        {
            // Creates the skill tooltip and parents it under the clicked transform at zero local
            // offset and unit scale, so it appears on the clicked element.
            GameObject goTooltip = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("skilltooltip"));
            if (goTooltip)
            {
                FrameSkillTooltip ccSkillTooltip = goTooltip.GetComponent<FrameSkillTooltip>();
                ccSkillTooltip.timer = 0.8f;
                ccSkillTooltip.pos = new Vector2(0, 0);
                ccSkillTooltip.transform.parent = transUnit;
                ccSkillTooltip.transform.localPosition = Vector3.zero;
                ccSkillTooltip.transform.localScale = Vector3.one;

                // values[0] is inserted as text into the UI0572 string.
                int nLockedSkillNum = (int)key.values[0];
                ccSkillTooltip.desc = Strings.GetSTR("UI0572", nLockedSkillNum.ToString());
            }
        }

        private void EventCheckNormalChatAlarmHide(Transform transUnit, EventKey key)
        {
            if (Info.puChatLargeBox != null)
            {
                Info.puChatLargeBox.CheckNormalChatAlarmHide();
            }
        }

        private void EventTooltipKeyInfo(Transform transUnit, EventKey key)
        {
            GameObject goTooltip = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("KeyToolTip"));
            if (goTooltip)
            {
                FrameKeyTooltip ccKeyTooltip = goTooltip.GetComponent<FrameKeyTooltip>();
                ccKeyTooltip.timer = 3;
                ccKeyTooltip.pos = new Vector2(-65f, 20);
                // Parented to the clicked unit's parent rather than the unit, then placed through
                // pos.
                ccKeyTooltip.transform.parent = transUnit.parent;
                ccKeyTooltip.transform.localPosition = Vector3.zero;
                ccKeyTooltip.transform.localScale = Vector3.one;
            }
        }

        private void EventDailyCubicReceive(Transform transUnit, EventKey key)
        {
            JNetSys.JNetClient.Obj.DailyCubicReceipt_REQ();
        }

        private void EventDailyCubicBuy(Transform transUnit, EventKey key)
        {
            JDict.JDictShopInfo jInfo;
            // The daily package has to exist under ChargeCubic_7 in the shop data; otherwise a
            // message is shown and billing never starts.
            if ( JData.Shop.m_dicShopInfo.TryGetValue("ChargeCubic_7", out jInfo) == false )
            {
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0802"));
                return;
            }

            // Passing true makes StartBilling send the daily-package start request instead of the
            // cubic charge.
            StartCoroutine(StartBilling(jInfo, true));
        }

        private void EventNotOpenedYet(Transform transUnit, EventKey key)
        {
            SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0419"));
        }

        /// <summary>
        /// First step of the elite dungeon clear-count reset. Example: a daily max of 3 with 1
        /// bought shows the price for buy index 1 and a yes/no box whose yes raises
        /// elite_dun_clear_cnt_init_confirm; with 3 bought, only a confirm box is shown.
        /// </summary>
        private void EventEliteDunClearCntInit(Transform transUnit, EventKey key)
        {
            // Clears any leftover state so the confirm handler starts at its first step.
            bEliteRemainCntConfirm = false;
            string strKeyCode = "EliteDunInit_1";
            byte byCurBuyCount = Info.jAccountInfo.m_byEliteBuyCount;
            byte byMaxBuyCount = JData.Settings.m_jDictStaticInfo.m_byDayEliteDunMaxBuy;         // 오늘 최대 구매 가능 횟수
            int nPrice = JData.Shop.GetCompassBuyPrice(strKeyCode, byCurBuyCount);

            string strText = String.Empty;
            if (byMaxBuyCount > byCurBuyCount) {
                strText = Strings.GetSTR("UI0906", nPrice.ToString()) + "\n";
                strText += Strings.GetSTR("UI0907", byMaxBuyCount.ToString(), byCurBuyCount.ToString());
                SceneSys.JPage.obj.MsgBoxYesorNo(strText, "elite_dun_clear_cnt_init_confirm");
                return;
            }

            strText = Strings.GetSTR("UI0908") + "\n";
            strText += Strings.GetSTR("UI0907", byMaxBuyCount.ToString(), byCurBuyCount.ToString()) + "[-]";
            SceneSys.JPage.obj.MsgBoxConfirm(strText);
            return;
        }

        /// <summary>
        /// When clears remain (current below max) on the first call, it sets the flag and asks
        /// again with the remaining count, raising this same key on yes; that second call clears
        /// the flag and sends the buy request. With no clears remaining the request goes out on the
        /// first call.
        /// </summary>
        private void EventEliteDunClearCntInitConfirm(Transform transUnit, EventKey key)
        {
            if (bEliteRemainCntConfirm == false && Info.eliteDunClearMax > Info.eliteDunClearCurrent)
            {
                bEliteRemainCntConfirm = true;
                SceneSys.JPage.obj.MsgBoxYesorNo(Strings.GetSTR("UI0910", Info.eliteDunClearRemain.ToString()), "elite_dun_clear_cnt_init_confirm");
                return;
            }

            if (bEliteRemainCntConfirm)
            {
                bEliteRemainCntConfirm = false;
            }

            JNetSys.JNetClient.Obj.EliteDungeonBuy_REQ();
        }

        private void EventHelpOpenPopup(Transform transUnit, EventKey key)
        {
            // Both default to empty, so with no cmds OpenPopup gets an empty name and the category
            // is empty.
            string strPopupName = string.Empty;
            string strCategory = string.Empty;
            if (key.cmds.Length > 0)
            {
                strPopupName = key.cmds[0];
                if (key.cmds.Length > 1)
                {
                    strCategory = key.cmds[1];
                }
            }

            GUIPage goHelpPopup = SceneSys.JPage.obj.OpenPopup(strPopupName);
            // The category is set on the help component after the popup has opened.
            PopupHelpsUnit cpHelp = goHelpPopup.GetComponent<PopupHelpsUnit>();
            cpHelp.category = strCategory;
        }

        private void EventHelpChangeCategory(Transform transUnit, EventKey key)
        {
            // With no cmds, or with no help popup open, nothing changes.
            if (key.cmds.Length < 1)
            {
                return;
            }

            if (Info.puHelpsUnit)
            {
                Info.puHelpsUnit.category = key.cmds[0];
            }
        }

        private void EventHelpChangeSection(Transform transUnit, EventKey key)
        {
            if (key.cmds.Length < 1)
            {
                return;
            }
            
            if (Info.puHelpsUnit)
            {
                Info.puHelpsUnit.section = key.cmds[0];
            }
        }

		/// <summary>
		/// Coroutine that makes sure billing is initialized before a purchase. If it isn't, it
		/// shows the wait popup, starts init and polls every 0.1 s; after 31 failed checks (about
		/// 3.1 s) it gives up. The wait popup closes either way, and a failure shows UI0340 with
		/// the argument "1".
		/// </summary>
		protected System.Collections.IEnumerator StartBilling(JDict.JDictShopInfo shop, bool bDailyPackage)
		{
			bool success = false;

			if ( !JBillingMgr.Obj.IsInit() ) {
                SceneSys.JPage.obj.PopupWait();
				JBillingMgr.Obj.Init();

                int nTimeCount = 0;
				while ( true )
				{
					yield return new WaitForSeconds(0.1f);

					if ( JBillingMgr.Obj.IsInit() ) 
					{
						success = true;
						break;
					}
                    
					nTimeCount ++;
					if ( nTimeCount > 30 ) 
					{
						break;
					}
				}
                SceneSys.JPage.obj.CloseWait();
			}
			else
			{
				success = true;
			}

			if ( success ) {
				// The product id is registered with the billing manager before the server start
				// request is sent.
				JBillingMgr.Obj.SetPurchaseID( shop.m_strProductID, bDailyPackage );

                if ( bDailyPackage ) {
				    JNetSys.JNetClient.Obj.DailyCubicPackageBuyStart_REQ( shop.m_strProductID );
                }
                else {
				    JNetSys.JNetClient.Obj.CubicChargeStart_REQ( shop.m_strProductID );
                }
			}
            else {
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0340", "1"));
            }
		}
    }
}
