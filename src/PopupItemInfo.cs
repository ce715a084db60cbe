/*
 * Item detail popup that reloads on every focus. It resolves Info._selectedItemUID to the owned
 * item and its table entry, and closes itself if either is missing. It then fills the name with an
 * upgrade suffix, the grade, the icon, two effect lines and the wearer's name. The equip button's
 * key is set by whether the item is worn. The other buttons get fixed keys in Awake, and OnClose
 * resets the selection fields in Info.
 */
using UnityEngine;

/// <summary>
/// Detail of the item clicked in the item list (Info._selectedItemUID): name, grade, upgrade,
/// its two effects and the unit that wears it; buttons to equip or take it off, upgrade, evolve,
/// over-limit, sell and break it down (DispatcherItem keys, the growth popups by name).
/// </summary>
public class PopupItemInfo : GUIPage
{
	private UILabel m_uiName;
	private GUIGradeSprite m_uiGrade;
	private UITexture m_uiIcon;
	private UILabel m_uiEffect1;
	private UILabel m_uiEffect2;
	private UILabel m_uiEquip;
	private UIButtonMessage m_btnEquip;

	void Awake()
	{
		m_uiName = Any.GetChild<UILabel>(transform, "ItemName");
		m_uiGrade = Any.GetChild<GUIGradeSprite>(transform, "ItemGrade");
		m_uiIcon = Any.GetChild<UITexture>(transform, "ItemIcon");
		m_uiEffect1 = Any.GetChild<UILabel>(transform, "Effect1");
		m_uiEffect2 = Any.GetChild<UILabel>(transform, "Effect2");
		m_uiEquip = Any.GetChild<UILabel>(transform, "Equip");
		m_btnEquip = Any.GetChild<UIButtonMessage>(transform, "btnEquip");
		// Upgrade, evolution and over-limit all send popup_open with the popup name as argument;
		// sell and decompose send their own keys.
		Any.GetChild<UIButtonMessage>(transform, "btnUpgrade").SetEventKey("popup_open", new string[] { "PopupItemUpgrade" });
		Any.GetChild<UIButtonMessage>(transform, "btnEvolution").SetEventKey("popup_open", new string[] { "PopupItemEvolution" });
		Any.GetChild<UIButtonMessage>(transform, "btnOverlimit").SetEventKey("popup_open", new string[] { "PopupItemOverlimit" });
		Any.GetChild<UIButtonMessage>(transform, "btnSell").SetEventKey("item_sell");
		Any.GetChild<UIButtonMessage>(transform, "btnDecompose").SetEventKey("item_decompose");
	}

	public override void OnFocus()
	{
		base.OnFocus();

		JClass.JItemInfo jItem;
		JDict.JDictItemInfo jDict = null;
		// jDict stays null both when the UID is not owned and when the item ID has no table entry;
		// both cases close the popup.
		if (Info.ItemGetInfo(Info._selectedItemUID, out jItem))
			jDict = JData.Item.GetItemInfo((short)jItem.m_sItemID);
		if (jDict == null)
		{
			Debug.LogWarning("Not exist selected Item!!!");
			SceneSys.JPage.obj.ClosePopup();
			return;
		}

		byte byUpgLv = jItem.m_byUpgLv;
		// e.g. upgrade level 3 gives "Name +3"; level 0 adds nothing.
		m_uiName.text = jDict.m_strName + (byUpgLv > 0 ? " +" + byUpgLv : string.Empty);
		if (m_uiGrade != null)
			m_uiGrade.SetGrade(jDict.m_byGrade, (byte)jItem.m_byOverLimit > 0);
		if (m_uiIcon != null)
			m_uiIcon.mainTexture = ContainerSys.UITexContainer.single.GetTex(jDict.m_strIcon);

		m_uiEffect1.text = EffectDesc(jDict.m_jEffect1, jItem.m_fValue1, jDict.m_byGrade, byUpgLv);
		m_uiEffect2.text = EffectDesc(jDict.m_jEffect2, jItem.m_fValue2, jDict.m_byGrade, byUpgLv);

		string strEquip = string.Empty;
		JClass.JUnitInfo jUnit;
		// An equip UID of -1 means not worn; a wearer whose unit or table entry is missing also
		// leaves the name empty.
		if (jItem.m_nEquipUnitUID != -1 && Info.UnitGetInfo(jItem.m_nEquipUnitUID, out jUnit))
		{
			JDict.JDictUnitInfo jUnitDict = JData.GetUnitInfo((short)jUnit.m_sUnitID);
			if (jUnitDict != null)
				strEquip = jUnitDict.m_strName;
		}
		m_uiEquip.text = strEquip;
		// The key is re-chosen on each focus, so the same button equips or unequips.
		m_btnEquip.SetEventKey(jItem.m_nEquipUnitUID != -1 ? "item_unequip" : "item_equip");
	}

	// The effect with the item's own rolled value, scaled by grade and upgrade.
	private static string EffectDesc(JDict.JDictEffective jEffect, float fValue, byte byGrade, byte byUpgLv)
	{
		// A negative type means that effect slot is empty, which gives a blank line.
		if (jEffect.m_nType < 0)
			return string.Empty;

		// A new JDictEffective carries the computed value, so the shared table entry is not
		// modified.
		JDict.JDictEffective jValue = new JDict.JDictEffective();
		jValue.m_nType = jEffect.m_nType;
		jValue.m_fValue = JData.Item.CalcItemAbility(jEffect.m_nType, fValue, byGrade, byUpgLv);
		return JData.GetEffectDesc(jValue);
	}

	public override void OnClose()
	{
		base.OnClose();

		Info._selectedItem = null;
		Info.nSaveSelectedItemUID = -99;
	}
}
