/*
 * One row of a drop-down list: it positions itself by index, shows a value, and forwards its click
 * to the owning `UIDropDownList`. Row 0 is the header with ID -1, which opens the list; other rows
 * carry an entry ID that selects it.
 */
using UnityEngine;

public class UIDropDownItem : Frame
{
	public void Awake()
	{
		this.mID = -1;
		this.mUISprite = base.GetComponent<UISprite>();
		this.mUILabel = Any.GetChild<UILabel>(base.transform, "label");
		this.mUIMessage = base.GetComponent<UIButtonMessage>();
	}

	public void init(int nIdx, Transform parent)
	{
		// Rows stack downward by sprite height; e.g. index 2 with height 40 sits at y = -85.
		this.mUISprite.transform.localPosition = new Vector3(0f, -(float)nIdx * this.mUISprite.height - 5f, 0f);
		if (nIdx == 0)
		{
			this.mUISprite.spriteName = "TitleFrame_glow";
		}
		this.mUILabel.transform.parent = this.mUISprite.transform;
		this.mUILabel.transform.localPosition = Vector3.zero;
		this.mUILabel.text = this.mValue;
		this.mUIMessage = base.GetComponent<UIButtonMessage>();
		this.mUIMessage.onClickCall.target = base.GetComponent<UIDropDownItem>();
		this.mUIMessage.onClickCall.methodName = "Select";
		this.mUIParent = parent.GetComponent<UIDropDownList>();
	}

	public void SetValue(int nID, string strVal)
	{
		this.mID = nID;
		this.mValue = strVal;
		if (this.mUILabel != null)
		{
			this.mUILabel.text = this.mValue;
		}
	}

	public void Select()
	{
		// ID -1 marks the header, whose click expands the list instead of selecting.
		if (this.mID == -1)
		{
			this.mUIParent.ShowItem();
		}
		else
		{
			this.mUIParent.SelectItem(this.mID);
		}
	}

	private int mID;

	private UISprite mUISprite;

	private UILabel mUILabel;

	private UIButtonMessage mUIMessage;

	private UIDropDownList mUIParent;

	public string mValue;
}
