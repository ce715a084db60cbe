// The Book scene lists every public unit of xls.Unit and marks the ones the account has owned.
using System.Linq;
using UnityEngine;
using Xunit;

public class BookTests
{
	[Fact]
	public void Book_marks_the_two_owned_units_and_the_max_level_one()
	{
		PageStackTests.StartGame();
		// The bool follows the max-level marker. Both 101 and 311 count as owned, but only 311,
		// added with true, is expected to show maxlv.
		Info.jAccountInfo.m_dictUnitBook.Add(101, false);
		Info.jAccountInfo.m_dictUnitBook.Add(311, true);
		PlayerLoop.LoadFirstScene("Book");
		PageStackTests.Frames(3);

		JDict.JDictUnitInfo[] units = JData.Unit.m_dicUnit.Values.Where(u => u.m_bPublic).ToArray();
		FrameBookUnitSlot[] slots = Info.pgBook.unitInvenListBook.GetComponentsInChildren<FrameBookUnitSlot>();
		Assert.Equal(units.Length, slots.Length);
		// Slot i is compared with public unit i, so the test relies on the page listing the slots
		// in the same order as m_dicUnit's values.
		for (int i = 0; i < slots.Length; i++)
		{
			bool bOwned = units[i].m_sUnitID == 101 || units[i].m_sUnitID == 311;
			Assert.Equal(bOwned ? units[i].m_strName : "?", slots[i].transform.Find("name").GetComponent<UILabel>().text);
			Assert.Equal(bOwned ? Color.white : Color.grey, slots[i].transform.Find("face").GetComponent<UITexture>().color);
			Assert.Equal(units[i].m_sUnitID == 311, slots[i].transform.Find("maxlv").gameObject.activeSelf);
		}
	}
}
