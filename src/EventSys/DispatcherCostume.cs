/*
 * Runs the costume shop popup's events: Awake binds six event names, OnDestroy unbinds them, and
 * Start plays the Shop music. Selection lives in shared Info fields: _selectedCosUnitID is -1
 * while no unit kind is chosen, _selectedCosUnitUID holds the chosen unit, _selectedCostumeID the
 * previewed costume, and m_dicCostumePreview the previews per unit uid. show_list clears all of
 * these. Handlers that change the preview reload WorldCostume and refresh the list entries for
 * both the old and the new choice.
 */
using UnityEngine;
using UnityEngine.UI;

using ContainerSys;
using SceneSys;

namespace EventSys
{
	public class DispatcherCostume : DispatcherPopup
	{
		public DispatcherCostume()
		{
			
		}
		
		protected override void Awake()
		{
			base.Awake();
			_init();

		}

		private void _init()
		{
			//상점 코스튬 -----------------------------------------------------//
			EventKey.RegisterRunable("costume_unit_clicked", EventCostumeUnitClicked);
			EventKey.RegisterRunable("costume_clicked", EventCostumeClicked);
			EventKey.RegisterRunable("show_list", EventShowList);

			// 코스튬 변경
			EventKey.RegisterRunable("costume_change", EventCostumeChange);
			
			EventKey.RegisterRunable("costume_buy", EventCostumeBuy);
			EventKey.RegisterRunable("shop_buy_product_final", EventShopBuyProductFinal);
		}

		protected override void Start()
		{
			base.Start();
			ContainerSys.MusicContainer.single.Play(ContainerSys.MusicContainer.MusicName.Shop);
		}
		
		protected override void OnDestroy()
		{
			base.OnDestroy();

			EventKey.UnregisterRunable("costume_unit_clicked");
			EventKey.UnregisterRunable("costume_clicked");
			EventKey.UnregisterRunable("show_list");
			EventKey.UnregisterRunable("costume_change");
			EventKey.UnregisterRunable("costume_buy");
			EventKey.UnregisterRunable("shop_buy_product_final");
		}

		private void EventCostumeUnitClicked(Transform transUnit, EventKey key)
		{
			// The first click chooses a unit kind from cmds[0] and values[0] and shows the
			// preview. Later clicks choose a specific unit by the uid in values[1].
			if (-1 == Info._selectedCosUnitID)
			{
				Info._selectedCosInitial = key.cmds[0];
				Info._selectedCosUnitID = (short)key.values[0];
				if (null != Info.pgCostume)
				{
					Info.pgCostume.ShowPreview();
				}
			}
			else
			{
				long oldUnitUID = Info._selectedCosUnitUID;
				Info._selectedCosUnitUID = (long)key.values[1];
				WorldCostume.single.ReLoad();

				if (null != Info.pgCostume)
				{
					Info.pgCostume.UnitListRefresh(Info._selectedCosUnitUID);
					Info.pgCostume.UnitListRefresh(oldUnitUID);

					// 코스튬 선택으로 넘어갈 때, 유닛 UID에 따른 코스튬을 보여준다.
					short oldCos;
					// A unit with no stored preview counts as -1, so switching units brings back
					// each unit's own previewed costume.
					if (false == Info.m_dicCostumePreview.TryGetValue(oldUnitUID, out oldCos))
					{
						oldCos = -1;
					}

					short newCos;
					if (false == Info.m_dicCostumePreview.TryGetValue(Info._selectedCosUnitUID, out newCos))
					{
						newCos = -1;
					}
					Info._selectedCostumeID = newCos;
					// Refreshes -1, then the new costume, then the old one if there was one, so
					// both the previous highlight and the new one are redrawn.
					Info.pgCostume.CostumeListRefresh(-1);
					Info.pgCostume.CostumeListRefresh(newCos);

					if( oldCos != -1 )
					{
						Info.pgCostume.CostumeListRefresh(oldCos);
					}
				}
			}
		}

		private void EventCostumeClicked(Transform transUnit, EventKey key)
		{
			// The old id is read before PreviewCostume runs, so its list entry can be refreshed
			// after the change.
			short oldCos = Info._selectedCostumeID;
			short newCos = (short)key.values[0];
			Info.PreviewCostume(newCos);
			WorldCostume.single.ReLoad();

			if (null != Info.pgCostume)
			{
				Info.pgCostume.CostumeListRefresh(oldCos);
				Info.pgCostume.CostumeListRefresh(newCos);
			}
		}

		private void EventShowList(Transform transUnit, EventKey key)
		{
			Info._selectedCosInitial = "-";
			Info._selectedCostumeID = -1;
			Info._selectedCosUnitID = -1;
			Info._selectedCosUnitUID = -1;
			Info.m_dicCostumePreview.Clear();

			// Clears every selection field to its -1 or "-" start value and the preview map, so
			// the next unit click is treated as a first click again.
			WorldCostume.single.RemoveUnit();

			if (null != Info.pgCostume)
			{
				Info.pgCostume.ShowList();
			}
		}

		// 선택된 코스튬을 배치하는 이벤트
		private void EventCostumeChange(Transform transUnit, EventKey key)
		{
			short sCostumeID = (short)key.values[0];
			// Needs a chosen unit that the account owns. The costume must be -1 or one the account
			// owns.
			if (-1 == Info._selectedCosUnitUID || false == Info.jAccountInfo.m_dictUnit.ContainsKey(Info._selectedCosUnitUID))
			{
				return;
			}

			if (-1 != sCostumeID && false == Info.jAccountInfo.m_listCostume.Contains(sCostumeID))
			{
				return;
			}
			JNetSys.JNetClient.Obj.CostumeChange_REQ(Info._selectedCosUnitUID, sCostumeID);
		}

		private void EventCostumeBuy(Transform transUnit, EventKey key)
		{
			JDict.JDictShopInfo jShopInfo;
			if (false == DictSys.DictUnity.single.InfoShop.m_dicShopInfo.TryGetValue(key.cmds[0], out jShopInfo))
			{
				return;
			}
			// Expects the popup just opened to be the current page, then fills it with the
			// product.
			SceneSys.JPage.obj.OpenPopup("PopupMsgBoxBuy");
			GUIPage page = SceneSys.JPage.obj.GetCurPage();
			ShopProduct frm = page.GetComponent<ShopProduct>();
			frm.Init(jShopInfo);
		}

		private void EventShopBuyProductFinal(Transform transUnit, EventKey key)
		{
			// Closes the popup first so that the message boxes or the purchase request follow it.
			JPage.obj.ClosePopup();
			string keystr = key.cmds[0];
			JDict.JDictShopInfo jDSInfo = new JDict.JDictShopInfo();
			if (false == JData.Shop.m_dicShopInfo.TryGetValue(keystr, out jDSInfo))
			{ // 해당 키의 상품정보가 없음.
				JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0447"));
				return;
			}
			Info.shop_buying = Strings.GetSTR(jDSInfo.m_strName);

			// The product value, cast to short, is used as the costume id when checking ownership.
			if (Info.jAccountInfo.m_listCostume.Contains((short)jDSInfo.m_nProductValue))
			{ // 이미 구매한 품목입니다.
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0448"));
				return;
			}

			// Compares the balance in the product's currency type with its price before sending
			// ShopCostumeBuy_REQ.
			if (Info.GetMoney(jDSInfo.m_eRequireType) < jDSInfo.m_nRequirePrice)
			{ // 보유하고 계신 %s가 부족합니다.
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0449"));
				return;
			}

			JNetSys.JNetClient.Obj.ShopCostumeBuy_REQ(keystr);
		}
	}
}
