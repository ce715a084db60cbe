/*
 * Shows the party and the selected tower floor before a tower run, together with the day's run
 * count. OnOpen fills the party name and count, and OnFocus rebuilds the lineup and the floor
 * title. RefreshPartyInfo updates the party name and lineup after the party changes.
 */
using UnityEngine;

using JDict;

public class PopupTowerReady : GUIPage {
    UnitLineup m_unitLineup;

    UILabel m_uiDungeonName;
    UILabel m_uiPartyName;
    UILabel m_uiEmpty;
    UILabel m_uiCnt;

    public void Awake()
    {
        Info.puTowerReady = this;

        Transform trPartyInfo = transform.FindChild("PartyList");
        m_uiDungeonName = Any.GetChild<UILabel>(trPartyInfo, "dungeon");
        m_uiPartyName = Any.GetChild<UILabel>(trPartyInfo, "partyName");

        m_unitLineup = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("UnitLineup")).GetComponent<UnitLineup>();
        m_unitLineup.transform.parent = trPartyInfo.transform;
        m_unitLineup.transform.localScale = new Vector3(1, 1, 1);
        // The lineup is created under PartyList at unit scale, 15 units below its origin.
        m_unitLineup.transform.localPosition = new Vector3(0, -15, 0);

        Transform trTowerInfo = transform.FindChild("TowerInfo");
        Transform trTWRStart = trTowerInfo.FindChild("TWRStart");
        m_uiCnt = Any.GetChild<UILabel>(trTWRStart, "count");
    }

    public override void OnOpen()
    {
        base.OnOpen();
        if (m_uiPartyName != null)
        {
            m_uiPartyName.text = Info.GetCurPartyStr();
        }

        // Shows the account's tower count over the daily limit, for example "2 / 5".
        m_uiCnt.text = Info.jAccountInfo.m_sTowerCount.ToString() + " / " + JData.Statics.m_byDayTowerCount.ToString();
    }

    public override void OnFocus()
    {
        base.OnFocus();

        m_unitLineup.SetParty();
        m_unitLineup.SetState(FramePartySlot.EState.eColliderOff);

        short sFloorID = Info.m_sSelectTowerFloor;

        // The new instance is replaced through the out argument; if the floor is not found, the
        // previous title stays.
        JDictTowerDungeonInfo jDictTowerDungeonInfo = new JDictTowerDungeonInfo();
        if (JData.Dungeon.GetTowerDungeon(sFloorID, out jDictTowerDungeonInfo))
        {
            m_uiDungeonName.text = Strings.GetSTR("UI0721") + " " + jDictTowerDungeonInfo.m_sFloor.ToString() + " " + Strings.GetSTR("UI0722");
        }
    }

    public void RefreshPartyInfo()
    {
        m_uiPartyName.text = Info.GetCurPartyStr();
        m_unitLineup.SetParty();
    }
}
