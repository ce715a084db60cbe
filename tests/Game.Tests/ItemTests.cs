// Issue 21: the Item scene (PageItem, its unit rows of UnitEquipListItem, FrameItemSlot clicks through
// DispatcherItem) with ten items bought in the shop: equip and take off, an upgrade and its refusal.
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class ItemTests
{
	static readonly string[] s_toItems = GameRun.ToHome.Concat(new[]
	{
		"key shop_open | 1",
		"key shop_buy_product_final CubicBox_Weapon10X",
		"key page_open Item",
	}).ToArray();

	const string PageSlot0 = "PageItem/ItemInvenList/UIDragScrollView/UIScrollView/FrameItemSlot";

	// The first item goes on the first unit's slot of its type (the other slot refuses the click), shows
	// the unit in its info popup, and comes off again through that popup.
	[Fact]
	public void An_item_is_equipped_on_a_unit_and_taken_off()
	{
		using (GameRun run = new GameRun())
		{
			string strOut = run.Play(s_toItems.Concat(new[]
			{
				"click " + PageSlot0, "click PopupItemInfo/btnEquip", "click Unit0/Weapon", "click Unit0/Accessory",
				"click " + PageSlot0, "screen", "click PopupItemInfo/btnEquip", "click " + PageSlot0, "screen",
			}));
			Assert.Contains("Items\\n[0088ff] (10/", strOut);
			Assert.Contains("[RECV] eItemEquipInsert_ACK", strOut);
			Assert.Contains("! cannot click Unit0/", strOut);
			string[] screens = strOut.Split("> screen");
			Assert.Matches("Equip  \"\\w+\"\\n\\s+btnEquip  \\[key item_unequip\\]", screens[1]);
			Assert.Contains("[RECV] eItemEquipDelete_ACK", screens[1]);
			string strOff = screens[2];
			Assert.Contains("btnEquip  [key item_equip]", strOff);
			Assert.DoesNotContain("Equip  \"", strOff);
			Assert.Matches("eItemEquipDelete_REQ .* eFRET_SUCCESS", run.serverLog);
		}
	}

	// Without a material the upgrade is refused on the client; with one the request goes out, the
	// material is used up.
	[Fact]
	public void An_upgrade_needs_a_material_and_uses_it_up()
	{
		using (GameRun run = new GameRun())
		{
			string strOut = run.Play(s_toItems.Concat(new[]
			{
				"click " + PageSlot0, "click PopupItemInfo/btnUpgrade", "click PopupItemUpgrade/btnUpgrade", "screen", "escape",
				"click PopupItemUpgrade/ItemInvenList/UIDragScrollView/UIScrollView/{index:1}", "click PopupItemUpgrade/btnUpgrade",
				"escape", "escape", "screen",
			}));
			string[] screens = strOut.Split("> screen");
			Assert.Contains("label  \"Please choose a material first.\"", screens[1]);
			Assert.Single(Regex.Matches(strOut, "\\[SEND\\]eItemUpgrade_REQ"));
			Assert.Contains("[RECV] eItemUpgrade_ACK", strOut);
			Assert.Contains("Items\\n[0088ff] (9/", screens[2]);
		}
	}

	// Two +5 items of one grade and type evolve into an item of the next grade; both materials are gone.
	[Fact]
	public void Two_upgraded_items_evolve_into_one_of_the_next_grade()
	{
		using (GameRun run = new GameRun("GAME_START_ITEMS=1:5,21:5"))
		{
			string strOut = run.Play(GameRun.ToHome.Concat(new[]
			{
				"key page_open Item", "click " + PageSlot0, "click PopupItemInfo/btnEvolution",
				"click PopupItemEvolution/ItemInvenList/UIDragScrollView/UIScrollView/FrameItemSlot", "click PopupItemEvolution/btnEvolution",
				"wait 3", "screen", "escape", "escape", "screen",
			}));
			string[] screens = strOut.Split("> screen");
			Assert.Single(Regex.Matches(strOut, "\\[SEND\\]eItemEvolution_REQ"));
			Assert.Matches("eItemEvolution_REQ .* eFRET_SUCCESS", run.serverLog);
			Assert.Matches("PopupShopItemBuy  \\[page \\*\\][^>]*Name  \"Iron Sword\"", screens[1]);
			Assert.Contains("StoneLabel  \"Red stone 0 / 27\"", screens[1]);
			Assert.Contains("Items\\n[0088ff] (1/50)", screens[2]);
			Assert.Contains("uid  \"Iron Sword\"", screens[2]);
			Assert.DoesNotContain("+5", screens[2]);
		}
	}
}
