using UnityEngine;

/// <summary>
/// Unit book page: the collected units (UnitInvenListBook) and a detail panel that a selected
/// FrameBookUnitSlot fills (stats, title, 3D view).
/// </summary>
public class PageBook : GUIPage
{
	[HideInInspector]
	public Transform transDetail;
	[HideInInspector]
	public FrameUnitStat frmUnitInfo;
	[HideInInspector]
	public UnitUIRender unit3D;
	[HideInInspector]
	public UnitInvenListBook unitInvenListBook;

	public void Awake()
	{
		keyEscape = "page_close";

		Info.pgBook = this;

		transDetail = transform.FindChild("Detail");
		frmUnitInfo = Any.GetChild<FrameUnitStat>(transDetail, "UnitStat");
		unit3D = Any.GetChild<UnitUIRender>(transDetail, "UnitRender");
		unitInvenListBook = Any.GetChild<UnitInvenListBook>(transform, "UnitList");
	}

	void OnDestroy()
	{
		if (Info.pgBook == this)
			Info.pgBook = null;
	}

	public override void OnFocus()
	{
		base.OnFocus();

		unitInvenListBook.RefreshList();
	}
}
