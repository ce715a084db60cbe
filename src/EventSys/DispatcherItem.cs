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
        }

        protected override void Start()
        {
            base.Start();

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
        }

        void EventItemSlotClicked(Transform transUnit, EventKey key)
        {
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
            if (!Info.IsEquipItem(nItemUID))
                return;

            JPage.obj.ClosePopup();
            JNetClient.Obj.ItemEquipDelete_REQ(nItemUID);
        }

        void EventItemUpgrade(Transform transUnit, EventKey key)
        {
            long nItemUID = Info._selectedItemUID;
            if ((Info.ItemCheckEnable(nItemUID, EChkFlag.Upgrade) & EChkFlag.Upgrade) == 0)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0062"));
                return;
            }

            if (Info.matItemUID == -1)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0153"));
                return;
            }

            if ((int)Info.jAccountInfo.m_nGold < Info.puItemUpg.NeedGold())
            {
                JPage.obj.MsgBoxYesorNoShop(Strings.GetSTR("UI0195"), 2);
                return;
            }

            Info.lockAllBtn = true;
            Info.puItemUpg.frmAbtUp.Play();

            JNetClient.Obj.ItemUpgrade_REQ(nItemUID, Info.matItemUID);
        }

        void EventItemEvolution(Transform transUnit, EventKey key)
        {
            if (Info.ItemEvolMat1 == -1 || Info.ItemEvolMat2 == -1)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0153"));
                return;
            }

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
            if (jDict == null || jDict.m_byGrade < Info.byLimitDecomposeGrade)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0825", Info.byLimitDecomposeGrade.ToString()));
                return;
            }

            if (JData.MAX_ITEM_INVEN - Info.jAccountInfo.m_dictItem.Count < jDict.m_byGrade - 1)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0196"));
                return;
            }

            JPage.obj.OpenPopup("PopupDecompose");
        }

        void EventItemDecomposeConfirm(Transform transUnit, EventKey key)
        {
            if (Info.puDecompose == null)
                return;

            Info.puDecompose.m_uiBtnMsg.ButtonEnable(false);
            Info.puDecompose.frmAbtUp.Play(FrameWaitAbilityUp.Mode.Decompose);

            JNetClient.Obj.ItemDecompose_REQ(Info._selectedItemUID);
        }
    }
}
