/*
 * Shows a batch of rewards one at a time. Callers fill the five public queues. Each
 * ShowNextProduct call, also triggered by the escape key, shows the head of the first non-empty
 * queue in fixed order (amounts, materials, items, units, dictionary units) and plays a sound.
 * Once all queues are drained it closes the popup, opens PopupBuyUnit if Info.m_qUnitShowMsgBox
 * has entries, and shows a confirm box if m_bFirstChapterReward is set. Clear resets the queues
 * and the flag.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class PopupMultipleReward : GUIPageTiny
{
	public const string Name = "PopupMultipleReward";
	public struct AmountsMaterial
	{
		public AmountsMaterial(JClass.EMoneyType m, int a)
		{
			material = m;
			amount = a;
		}
		public JClass.EMoneyType material;
		public int amount;
	}
	DynamicProduct product = null;
	public bool m_bFirstChapterReward = false;
	
	public List<AmountsMaterial> listAmountsMaterial = new List<AmountsMaterial>();
	public List<JClass.EMoneyType> listMaterial = new List<JClass.EMoneyType>();
	public List<long> listItem = new List<long>();
	public List<long> listUnit = new List<long>();
	public List<short> listDictUnit = new List<short>();
	
	void Awake()
	{
		m_bFirstChapterReward = false;
		
		product = Any.GetChild<DynamicProduct>(this.transform, "Product");
		
		product.Clear();
	}
	
	/// <summary>
	/// Escape advances exactly like a tap, so it closes the popup only after every queued reward
	/// has been shown.
	/// </summary>
	public override void OnEscapeKey()
	{
		ShowNextProduct();
	}
	
	public void Clear()
	{
		m_bFirstChapterReward = false;
		product.Clear();
		
		listAmountsMaterial.Clear();
		listMaterial.Clear();
		listItem.Clear();
		listUnit.Clear();
		listDictUnit.Clear();
	}
	
	public void ShowNextProduct()
	{
		if (listAmountsMaterial.Count > 0)
		{
			AmountsMaterial temp = listAmountsMaterial[0];
			product.SetMaterial( temp.material, temp.amount );
			listAmountsMaterial.RemoveAt(0);
			ContainerSys.SoundContainer.single.Play("equip");
		}
		else if (listMaterial.Count > 0)
		{
			// Entries in this queue carry no amount and are shown with 0.
			product.SetMaterial( listMaterial[0], 0 );
			listMaterial.RemoveAt(0);
			ContainerSys.SoundContainer.single.Play("equip");
		}
		else if (listItem.Count > 0)
		{
			product.SetItem( listItem[0] );
			listItem.RemoveAt(0);
			ContainerSys.SoundContainer.single.Play("equip");
		}
		else if (listUnit.Count > 0)
		{
			product.SetUnit( listUnit[0] );
			listUnit.RemoveAt(0);
			ContainerSys.SoundContainer.single.Play("equip");
		}
		else if (listDictUnit.Count > 0)
		{
			product.SetUnitRes( listDictUnit[0] );
			listDictUnit.RemoveAt(0);
			ContainerSys.SoundContainer.single.Play("equip");
		}
		else
		{
			// The popup is closed before either follow-up popup is opened.
			SceneSys.JPage.obj.ClosePopup();
			if( Info.m_qUnitShowMsgBox.Count > 0 )
			{
				SceneSys.JPage.obj.OpenPopup( "PopupBuyUnit" );
			}
			if( m_bFirstChapterReward )
			{
				SceneSys.JPage.obj.MsgBoxConfirm( Strings.GetSTR("UI1023") );
			}
		}
	}
}
