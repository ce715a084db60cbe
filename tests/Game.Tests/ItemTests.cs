// The Item scene (PageItem, its unit rows of UnitEquipListItem, FrameItemSlot clicks through
// DispatcherItem) with ten items bought in the shop: equip and take off, an upgrade and its refusal.
// Selling by grade and adding item slots.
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

	// Without a material the upgrade is refused on the client, also after a second click takes the
	// material back; with one the request goes out, the material is used up.
	[Fact]
	public void An_upgrade_needs_a_material_and_uses_it_up()
	{
		using (GameRun run = new GameRun())
		{
			const string Material = "click PopupItemUpgrade/ItemInvenList/UIDragScrollView/UIScrollView/{index:1}";
			string strOut = run.Play(s_toItems.Concat(new[]
			{
				"click " + PageSlot0, "click PopupItemInfo/btnUpgrade", "click PopupItemUpgrade/btnUpgrade", "screen", "escape",
				Material, Material, "click PopupItemUpgrade/btnUpgrade", "screen", "escape",
				Material, "click PopupItemUpgrade/btnUpgrade", "escape", "escape", "screen",
			}));
			string[] screens = strOut.Split("> screen");
			Assert.Contains("label  \"Please choose a material first.\"", screens[1]);
			Assert.Contains("label  \"Please choose a material first.\"", screens[2]);
			Assert.Single(Regex.Matches(strOut, "\\[SEND\\]eItemUpgrade_REQ"));
			Assert.Contains("[RECV] eItemUpgrade_ACK", strOut);
			Assert.Contains("Items\\n[0088ff] (9/", screens[3]);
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

	// The item mode of PopupSellByGrade: grade 2 picked sells grades 1 and 2 (asked first); grade 3 stays,
	// and Home's gold rises by what the sale paid.
	[Fact]
	public void Items_up_to_a_picked_grade_are_sold()
	{
		using (GameRun run = new GameRun("GAME_START_ITEMS=1,2,3"))
		{
			string strOut = run.Play(GameRun.ToHome.Concat(new[]
			{
				"key page_open Item", "key item_sell_by_grade_open", "click btnGradeSelect", "click panelGrade/grade2",
				"click btnSellByGrade", "screen", "click btnYES", "screen", "escape", "escape", "screen",
			}));
			string[] screens = strOut.Split("> screen");
			Assert.Contains("static  \"Sell Items by grade\"", screens[1]);
			Assert.Contains("label  \"Sell items up to Grade 1 ~ Grade 2?\"", screens[1]);
			Assert.Contains("label  \"Item sold for 150 gold.\"", screens[2]);
			Assert.Contains("Items\\n[0088ff] (1/50)", screens[2]);
			Assert.Contains("uid  \"Silver Blade\"", screens[2]);
			Assert.DoesNotContain("Sword", screens[2]);
			Assert.Contains("Gold  [key shop_open | 2]\n          Label  \"10150\"", screens[3]);
		}
	}

	// A click on the add slot asks for the cubic; yes adds 5 slots and takes 20 cubic; with less the
	// client refuses and sends nothing.
	[Fact]
	public void The_add_slot_adds_item_slots_for_cubic()
	{
		using (GameRun run = new GameRun())
		{
			string strOut = run.Play(GameRun.ToHome.Concat(new[]
			{
				"key page_open Item", "click UIScrollView/{index:50}", "screen", "click btnYES", "screen", "escape", "screen",
				"key shop_open | 1", "key shop_buy_product_final CubicBox_Unit10X", "key page_open Item",
				"click UIScrollView/{index:55}", "click btnYES", "screen",
			}));
			string[] screens = strOut.Split("> screen");
			Assert.Contains("label  \"Add slots for 20 cubic? (at most 200)\"\n        btnYES  [key confirm_add_item_slot]", screens[1]);
			Assert.Contains("{index:55}  [key popup_add_item_slot]", screens[2]);
			Assert.Contains("Items\\n[0088ff] (0/55)", screens[2]);
			Assert.Contains("Cubic  [key shop_open | 1]\n          Label  \"280\"", screens[3]);
			Assert.Contains("label  \"Not enough cubic.\"", screens[4]);
			Assert.Single(Regex.Matches(strOut, "\\[SEND\\]eItemSlotExtend_REQ"));
		}
	}
}
