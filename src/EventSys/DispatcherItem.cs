/*
 * Routes the item scene's UI events to handlers by key. Awake registers each key and OnDestroy
 * unregisters the same keys, so a key added to one list must be added to the other. Most handlers
 * read the shared selection in Info (the selected item and the chosen materials), check it against
 * the account data the client holds, and then either show a message box or send a request through
 * JNetClient. Selling by grade takes two steps: the chosen grade is kept in a field until the
 * confirm event, which comes either from the Yes of a message box or straight from the first
 * handler.
 */
using UnityEngine;

using JClass;
using JDict;
using JNetSys;
using SceneSys;

namespace EventSys
{
    /// <summary>
    /// Item scene dispatcher: the item slot clicks (FrameItemSlot writes the command into cmds[0])
    /// and the buttons of the item popups, which check what the client knows and send the item
    /// requests.
    /// </summary>
    public class DispatcherItem : DispatcherPopup
    {
        // The grade chosen in PopupSellByGrade, kept for the confirm event that arrives separately.
        byte m_bySellGrade = 0;

        protected override void Awake()
        {
            base.Awake();

            EventKey.RegisterRunable("item_slot_clicked", EventItemSlotClicked);
            EventKey.RegisterRunable("item_equip", EventItemEquip);
            EventKey.RegisterRunable("item_unequip", EventItemUnequip);
            EventKey.RegisterRunable("item_upgrade", EventItemUpgrade);
            EventKey.RegisterRunable("item_evolution", EventItemEvolution);
            EventKey.RegisterRunable("item_overlimit", EventItemOverLimit);
            EventKey.RegisterRunable("item_sell", EventItemSell);
            EventKey.RegisterRunable("item_decompose", EventItemDecompose);
            EventKey.RegisterRunable("item_decompose_confirm", EventItemDecomposeConfirm);
            EventKey.RegisterRunable("item_sell_by_grade_open", EventItemSellByGradeOpen);
            EventKey.RegisterRunable("item_sell_by_grade", EventItemSellByGrade);
            EventKey.RegisterRunable("item_sell_by_grade_confirm", EventItemSellByGradeConfirm);
            EventKey.RegisterRunable("popup_add_item_slot", EventPopupAddItemSlot);
            EventKey.RegisterRunable("confirm_add_item_slot", EventConfirmAddItemSlot);
        }

        protected override void Start()
        {
            base.Start();

            // Entering the item scene switches to the lobby music.
            ContainerSys.MusicContainer.single.Play(ContainerSys.MusicContainer.MusicName.Lobby);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            EventKey.UnregisterRunable("item_slot_clicked");
            EventKey.UnregisterRunable("item_equip");
            EventKey.UnregisterRunable("item_unequip");
            EventKey.UnregisterRunable("item_upgrade");
            EventKey.UnregisterRunable("item_evolution");
            EventKey.UnregisterRunable("item_overlimit");
            EventKey.UnregisterRunable("item_sell");
            EventKey.UnregisterRunable("item_decompose");
            EventKey.UnregisterRunable("item_decompose_confirm");
            EventKey.UnregisterRunable("item_sell_by_grade_open");
            EventKey.UnregisterRunable("item_sell_by_grade");
            EventKey.UnregisterRunable("item_sell_by_grade_confirm");
            EventKey.UnregisterRunable("popup_add_item_slot");
            EventKey.UnregisterRunable("confirm_add_item_slot");
        }

        void EventItemSlotClicked(Transform transUnit, EventKey key)
        {
            // cmds[0] picks the action and cmds[1], where used, is its argument; unknown commands
            // do nothing.
            switch (key.cmds[0])
            {
                case "popup_open":
                    JPage.obj.OpenPopup(key.cmds[1]);
                    break;

                // An equip slot of a unit row: values[0] is the slot (the equip type), uid the unit.
                case "equip":
                    JNetClient.Obj.ItemEquipInsert_REQ(key.uid, Info._selectedItemUID, (byte)key.values[0]);
                    break;

                case "cancel":
                    Info.pgItemList.ChangeStateNormal();
                    break;

                case "upgrade":
                    Info.puItemUpg.Refresh();
                    break;

                case "evolution":
                    Info.puItemEvol.Refresh();
                    break;

                case "overlimit":
                    Info.puItemOver.Refresh();
                    break;

                case "popup_msgbox":
                    JPage.obj.MsgBoxConfirm(key.cmds[1]);
                    break;
            }
        }

        // From the item's info popup: it closes and the unit slot to fill is picked next.
        void EventItemEquip(Transform transUnit, EventKey key)
        {
            long nItemUID = Info._selectedItemUID;
            JPage.obj.ClosePopup();
            Info.pgItemList.ChangeStateEquip(nItemUID);
        }

        void EventItemUnequip(Transform transUnit, EventKey key)
        {
            long nItemUID = Info._selectedItemUID;
            // Unequip is ignored when the selected item is not equipped, and the popup then stays
            // open.
            if (!Info.IsEquipItem(nItemUID))
                return;

            JPage.obj.ClosePopup();
            JNetClient.Obj.ItemEquipDelete_REQ(nItemUID);
        }

        void EventItemUpgrade(Transform transUnit, EventKey key)
        {
            long nItemUID = Info._selectedItemUID;
            // ItemCheckEnable returns flags; the upgrade bit must be set for the item to be
            // upgradable.
            if ((Info.ItemCheckEnable(nItemUID, EChkFlag.Upgrade) & EChkFlag.Upgrade) == 0)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0062"));
                return;
            }

            // -1 means no material item has been chosen yet.
            if (Info.matItemUID == -1)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0153"));
                return;
            }

            // Gold is compared with the upgrade popup's cost; when gold is short, the message
            // offers the shop instead of a plain notice.
            if ((int)Info.jAccountInfo.m_nGold < Info.puItemUpg.NeedGold())
            {
                JPage.obj.MsgBoxYesorNoShop(Strings.GetSTR("UI0195"), 2);
                return;
            }

            // Buttons are locked and the effect is played only after every check has passed, and
            // then the request is sent.
            Info.lockAllBtn = true;
            Info.puItemUpg.frmAbtUp.Play();

            JNetClient.Obj.ItemUpgrade_REQ(nItemUID, Info.matItemUID);
        }

        void EventItemEvolution(Transform transUnit, EventKey key)
        {
            // Evolution needs both material slots filled; the request carries only the two
            // materials and the stone attribute, not the selected item.
            if (Info.ItemEvolMat1 == -1 || Info.ItemEvolMat2 == -1)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0153"));
                return;
            }

            // The stone count of the chosen attribute must cover the count the evolution needs.
            if (Info.GetStoneCnt(Info.m_eEvolStoneAttr) < Info.ItemGetEvolStoneCount())
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0220"));
                return;
            }

            Info.lockAllBtn = true;
            Info.puItemEvol.frmAbtUp.Play();

            JNetClient.Obj.ItemEvolution_REQ(Info.ItemEvolMat1, Info.ItemEvolMat2, (byte)Info.m_eEvolStoneAttr);
        }

        void EventItemOverLimit(Transform transUnit, EventKey key)
        {
            long nItemUID = Info._selectedItemUID;
            // Overlimit checks its flag and a material but, unlike upgrade, no gold.
            if ((Info.ItemCheckEnable(nItemUID, EChkFlag.Overlimit) & EChkFlag.Overlimit) == 0)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0064"));
                return;
            }

            if (Info.matItemUID == -1)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0153"));
                return;
            }

            Info.lockAllBtn = true;
            Info.puItemOver.frmAbtUp.Play();

            JNetClient.Obj.ItemOverLimit_REQ(nItemUID, Info.matItemUID);
        }

        void EventItemSell(Transform transUnit, EventKey key)
        {
            JItemInfo jItem;
            if (!Info.ItemGetInfo(Info._selectedItemUID, out jItem))
                return;

            // Equipped items cannot be sold; the popup stays open with the message.
            if (Info.IsEquipItem(jItem.m_nItemUID))
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0120"));
                return;
            }

            JPage.obj.ClosePopup();
            JNetClient.Obj.ItemSell_REQ(jItem.m_nItemUID);
        }

        void EventItemDecompose(Transform transUnit, EventKey key)
        {
            JItemInfo jItem;
            if (!Info.ItemGetInfo(Info._selectedItemUID, out jItem))
                return;

            if (Info.IsEquipItem(jItem.m_nItemUID))
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0120"));
                return;
            }

            JDictItemInfo jDict = JData.Item.GetItemInfo((short)jItem.m_sItemID);
            // An item missing from the table is refused the same way as one below the minimum
            // decomposable grade.
            if (jDict == null || jDict.m_byGrade < Info.byLimitDecomposeGrade)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0825", Info.byLimitDecomposeGrade.ToString()));
                return;
            }

            // Decomposing needs free inventory room of the grade minus one; for example, with a
            // limit of 100 and 98 items held, a grade 4 item needs 3 free slots and is refused.
            if (JData.MAX_ITEM_INVEN - Info.jAccountInfo.m_dictItem.Count < jDict.m_byGrade - 1)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0196"));
                return;
            }

            // Passing every check only opens the confirmation popup; the request itself is sent by
            // item_decompose_confirm.
            JPage.obj.OpenPopup("PopupDecompose");
        }

        void EventItemDecomposeConfirm(Transform transUnit, EventKey key)
        {
            if (Info.puDecompose == null)
                return;

            Info.puDecompose.m_uiBtnMsg.ButtonEnable(false);
            Info.puDecompose.frmAbtUp.Play(FrameWaitAbilityUp.Mode.Decompose);

            // Decompose acts on the selected item in Info, not on anything stored in the popup.
            JNetClient.Obj.ItemDecompose_REQ(Info._selectedItemUID);
        }

        void EventItemSellByGradeOpen(Transform transUnit, EventKey key)
        {
            JPage.obj.OpenPopup("PopupSellByGrade");

            // The sell type is set on the popup instance Info holds, after opening, putting the
            // shared popup in its item mode.
            if (Info.puSellByGrade != null)
                Info.puSellByGrade.sellType = PopupSellByGrade.ESellType.eItem;
        }

        // The unit side's rule: grades above 3, or option 9 off, need confirmation of the range 1..N.
        void EventItemSellByGrade(Transform transUnit, EventKey key)
        {
            // The float value is truncated to a byte and kept for the confirm handler.
            m_bySellGrade = (byte)key.values[0];

            if (m_bySellGrade > 3 || !Any.options[9].on)
            {
                string gradeString = Strings.GetSTR("UI0792");
                string msgString = Strings.GetSTR("UI0778");
                // Grades 1..6 name the range; for example, grade 4 gives the grade text with 1,
                // then ~, then the grade text with 4. Other grades fall back to the general
                // message.
                if (m_bySellGrade >= 1 && m_bySellGrade <= 6)
                    msgString = Strings.GetSTR("UI0781", m_bySellGrade == 1 ? gradeString + "1" : gradeString + "1 ~ " + gradeString + m_bySellGrade);

                // Yes in the box raises item_sell_by_grade_confirm, which reads m_bySellGrade.
                JPage.obj.MsgBoxYesorNo(msgString, "item_sell_by_grade_confirm");
                return;
            }

            // Grades 1..3 with option 9 on skip the box and are confirmed at once.
            EventItemSellByGradeConfirm(transUnit, key);
        }

        void EventItemSellByGradeConfirm(Transform transUnit, EventKey key)
        {
            JPage.obj.ClosePopup();
            JNetClient.Obj.ItemSellByGrade_REQ(m_bySellGrade);
        }

        void EventPopupAddItemSlot(Transform transUnit, EventKey key)
        {
            // The message shows the cubic cost and the slot count from the static table; Yes
            // raises confirm_add_item_slot.
            string msgString = Strings.GetSTR("UI0680", JData.Statics.m_nItemLimitExtendCubic.ToString(), JData.Statics.m_byItemMaxExtendSlot.ToString());

            JPage.obj.MsgBoxYesorNo(msgString, "confirm_add_item_slot");
        }

        // Slot expansion is sent only when the account holds at least the fixed cubic cost.
        void EventConfirmAddItemSlot(Transform transUnit, EventKey key)
        {
            if ((int)Info.jAccountInfo.m_nCubic < JData.Statics.m_nItemLimitExtendCubic)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0449"));
                return;
            }

            JNetClient.Obj.ItemSlotExtend_REQ();
        }
    }
}
