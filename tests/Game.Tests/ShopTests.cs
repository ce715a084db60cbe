// The shop against the stand-in server: the product list, ten units bought with cubic and
// shown one by one, buys the cubic does not cover (refused by the server, and by the costume shop
// before sending), and a cubic purchase with money that ends unpaid, so nothing is granted.
using System.Linq;
using Xunit;

public class ShopTests
{
	[Fact]
	public void Ten_units_are_shown_one_by_one_a_buy_beyond_the_cubic_is_refused_and_a_cash_buy_grants_nothing()
	{
		using (GameRun run = new GameRun())
		{
			string strOut = run.Play(GameRun.ToHome.Concat(new[] { "key shop_open | 0", "screen",
				"key shop_buy_product CubicBox_Unit10X", "key shop_buy_product_final CubicBox_Unit10X", "screen" })
				.Concat(Enumerable.Repeat("key show_next_unit", 9)).Concat(new[] { "screen", "key show_next_unit",
				"key shop_buy_product CubicBox_Weapon10X", "key shop_buy_product_final CubicBox_Weapon10X", "screen", "click btnClose",
				"key change_category | 1", "key shop_buy_product ChargeCubic_1", "key shop_buy_product_final ChargeCubic_1", "screen",
				"click btnClose", "escape", "screen", "key page_open ShopCostume", "click PageShopCostume/List/CostumeList/ScrollView/{index:0}",
				"click PreviewList/ScrollView/{index:1}/btnBuy", "click PopupMsgBoxBuy", "screen" }));
			string[] screens = strOut.Split("== screen: ").Skip(1).ToArray();
			Assert.Contains("ShopProduct  [key shop_buy_product CubicBox_Unit10X]", screens[0]);
			Assert.Contains("[RECV] eUnitRandomBuyTen_ACK", strOut);
			Assert.StartsWith("Shop (top: PopupBuyUnit)", screens[1]);
			Assert.Contains("Label  \"Next\"", screens[1]);
			Assert.StartsWith("Shop (top: PopupBuyUnit)", screens[2]);
			Assert.Contains("Label  \"OK\"", screens[2]);

			Assert.Contains("ERROR: Dispatch Error: eFRET_FAILED eItemRandomBuyTen_ACK", strOut);
			Assert.Contains("label  \"The request failed.\"", screens[3]);

			Assert.Contains("[RECV] eCubicChargeStart_ACK", strOut);
			Assert.Contains("label  \"Purchase error (3).\"", screens[4]);
			Assert.DoesNotContain("eCubicChargeFinish_REQ", strOut);
			Assert.StartsWith("Home", screens[5]);
			Assert.Matches("Cubic  \\[key shop_open \\| 1\\]\\s+Label  \"30\"", screens[5]);

			Assert.Contains("label  \"Not enough cubic.\"", screens[6]);
			Assert.DoesNotContain("eShopCostumeBuy_REQ", strOut);
		}
	}
}
