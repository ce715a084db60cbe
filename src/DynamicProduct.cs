/*
 * Builds a reward or product display at runtime under this widget. Each Set call first clears the
 * existing children, then instantiates prefabs from the GUI container as children, with depths
 * relative to this object's UIWidget. SetMaterial maps a money type to an icon through _set_icon,
 * then to a label through _set_desc or _set_desc_detail, then adds a frame. SetUnit, SetUnitRes
 * and SetItem instead place a single slot prefab. Inspector flags decide which pieces appear and
 * where the label goes, and change_size, stored per SetMaterial call, overrides icon sizes. The
 * frame sits at the widget's depth, the icon one above it and the labels two above it.
 */
using UnityEngine;

public class DynamicProduct : Frame
{
    /// <summary>
    /// Options read at build time. show_frame gates _set_frame, show_desc gates the label text,
    /// show_detail_desc switches coupons to grade-range text, and show_effect adds the reward
    /// effect. align_left pivots labels to the left, and pos_desc and desc_scale place and scale
    /// the main label.
    /// </summary>
    public bool show_frame = true;
    public bool show_desc = true;
    public bool show_detail_desc = false;
    public bool show_effect = false;
    public bool align_left = false;
    public Vector2 pos_desc = new Vector2(0.0f, -60.0f);
    public float desc_scale = 1.0f;

    /// <summary>
    /// -1 means each icon keeps its own size. A value of 0 or more forces a square icon of that
    /// size and zeroes the icon's vertical offset. Clear resets it to -1 before SetMaterial stores
    /// the new value.
    /// </summary>
    private int change_size = -1;

    private UIWidget widget;

    private void Awake()
    {
        // Every builder calls _get_widget as well, and the cached-field check makes those repeat
        // calls return at once.
        _get_widget();
    }

    private void _get_widget()
    {
        if (widget != null)
            return;

        widget = this.GetComponent<UIWidget>();
        if (widget == null)
        {
            // Without a UIWidget there is no base depth for the children, so the whole object is
            // destroyed.
            Debug.LogError("Can not found uiwidget in dynamic product");
            Destroy(this.gameObject);
        }
    }

    public void Clear()
    {
        change_size = -1;
        // Removes every child built by an earlier call: the icon, frame, labels or slot.
        for (int i = 0; i < this.transform.childCount; ++i)
            Destroy(this.transform.GetChild(i).gameObject);
    }

    public void SetMaterial(JClass.EMoneyType typeTo, int amount)
    {
        // Passing -1 keeps each material's own icon size.
        SetMaterial(typeTo, amount, -1);
    }

    public void SetMaterial(JClass.EMoneyType typeTo, int amount, int size)
    {
        Clear();
        change_size = size;

        // Each case picks sprite or texture, image name, width, height, z rotation and vertical
        // offset for the icon, plus a string key for the label. Cases that pass 0 as the amount
        // show a label with no count, because _set_desc appends only positive amounts.
        switch ((JClass.EMoneyType)typeTo)
        {
            //money
            case JClass.EMoneyType.eGold:
                _set_icon(true, "goldcoin", 110, 110, 0.0f, 18f);
                _set_desc("UI0076", amount);
                break;
            case JClass.EMoneyType.eCubic:
                _set_icon(true, "juwel", 110, 110, 0.0f, 15f);
                _set_desc("UI0077", amount);
                break;

            //piece
            case JClass.EMoneyType.eAdvCompass:
                // Key icons are turned about the z axis by the given degrees: 20 here, and 90 for
                // the red, green, blue and pvp keys.
                _set_icon(true, "goldkey", 120, 110, +20.0f, 15f);
                _set_desc("UI0444", amount);
                break;
            case JClass.EMoneyType.eBossCompass:
                _set_icon(true, "redkey", 120, 120, +90.0f, 15f);
                _set_desc("UI0358", amount);
                break;
            case JClass.EMoneyType.eDimCompass:
                _set_icon(true, "greenkey", 120, 120, +90.0f, 15f);
                _set_desc("UI0359", amount);
                break;

            //coupon
            case JClass.EMoneyType.eUnitCoupon:
                // Coupons pass a minimum and maximum grade. A maximum of 0 shows a single grade,
                // because _set_desc_detail adds the maximum only when it is above the minimum.
                _set_unit_desc(3 /*dngDefaultItemGrade*/, 6/*dngMaxPartyLevel*/, amount);
                break;
            case JClass.EMoneyType.eUnitCounpon_1:
                _set_unit_desc(1, 0, amount);
                break;
            case JClass.EMoneyType.eUnitCounpon_2:
                _set_unit_desc(2, 0, amount);
                break;
            case JClass.EMoneyType.eUnitCounpon_3:
                _set_unit_desc(3, 0, amount);
                break;
            case JClass.EMoneyType.eUnitCounpon_4:
                _set_unit_desc(4, 0, amount);
                break;
            case JClass.EMoneyType.eUnitCounpon_5:
                _set_unit_desc(5, 0, amount);
                break;
            case JClass.EMoneyType.eUnitCounpon_6:
                _set_unit_desc(6, 0, amount);
                break;
            case JClass.EMoneyType.eUnitCounpon_1_3:
                _set_unit_desc(1, 3, amount);
                break;
            case JClass.EMoneyType.eUnitCounpon_2_4:
                _set_unit_desc(2, 4, amount);
                break;
            case JClass.EMoneyType.eUnitCounpon_2_5:
                _set_unit_desc(2, 5, amount);
                break;
            case JClass.EMoneyType.eUnitCounpon_4_6:
                _set_unit_desc(4, 6, amount);
                break;

            case JClass.EMoneyType.eItemCoupon:
                _set_item_desc(3 /*dngDefaultItemGrade*/, 6/*dngMaxPartyLevel*/, amount);
                break;
            case JClass.EMoneyType.eItemCounpon_1:
                _set_item_desc(1, 0, amount);
                break;
            case JClass.EMoneyType.eItemCounpon_2:
                _set_item_desc(2, 0, amount);
                break;
            case JClass.EMoneyType.eItemCounpon_3:
                _set_item_desc(3, 0, amount);
                break;
            case JClass.EMoneyType.eItemCounpon_4:
                _set_item_desc(4, 0, amount);
                break;
            case JClass.EMoneyType.eItemCounpon_5:
                _set_item_desc(5, 0, amount);
                break;
            case JClass.EMoneyType.eItemCounpon_6:
                _set_item_desc(6, 0, amount);
                break;
            case JClass.EMoneyType.eItemCounpon_1_3:
                _set_item_desc(1, 3, amount);
                break;
            case JClass.EMoneyType.eItemCounpon_2_4:
                _set_item_desc(2, 4, amount);
                break;
            case JClass.EMoneyType.eItemCounpon_2_5:
                _set_item_desc(2, 5, amount);
                break;
            case JClass.EMoneyType.eItemCounpon_4_6:
                _set_item_desc(4, 6, amount);
                break;

            case JClass.EMoneyType.eFriendPoint:
                _set_icon(true, "Heart", 100, 100, 0.0f, 18);
                _set_desc("UI0362", amount);
                break;
            case JClass.EMoneyType.eCash:
                _set_icon(true, "cash", 120, 120, 0.0f, 15f);
                _set_desc("UI0489", amount);
                break;
            case JClass.EMoneyType.eSpeakerItem:
                _set_icon(true, "Speaker", 120, 120, 0.0f, 15f);
                _set_desc("UI0499", 0);
                break;
            case JClass.EMoneyType.eRandomBox:
                _set_icon(true, "BtnBossReward", 120, 120, 0.0f, 15f);
                _set_desc("UI0363", 0);
                break;
            case JClass.EMoneyType.eRedStone:
                _set_icon(true, "ELM_RED", 120, 120, 0.0f, 15f);
                _set_desc("UI0100", amount);
                break;
            case JClass.EMoneyType.eBlueStone:
                _set_icon(true, "ELM_BLUE", 120, 120, 0.0f, 15f);
                _set_desc("UI0101", amount);
                break;
            case JClass.EMoneyType.eGreenStone:
                _set_icon(true, "ELM_GRN", 120, 120, 0.0f, 15f);
                _set_desc("UI0102", amount);
                break;
            case JClass.EMoneyType.eWhiteStone:
                _set_icon(true, "ELM_WHT", 120, 120, 0.0f, 15f);
                _set_desc("UI0103", amount);
                break;
            case JClass.EMoneyType.eBlackStone:
                _set_icon(true, "ELM_BLK", 120, 120, 0.0f, 15f);
                _set_desc("UI0104", amount);
                break;
            case JClass.EMoneyType.eGuildMessage:
                _set_icon(false, "iconguildmsg", 110, 110, 0.0f, 23f);
                _set_desc("UI0548", amount);
                break;
            case JClass.EMoneyType.eSweep:
                _set_icon(false, "iconsweepticket", 120, 120, 0.0f, 15f);
                _set_desc("UI0898", amount);
                break;
            case JClass.EMoneyType.eUnknownFragment:
                _set_icon(false, "iconunitfragment", 120, 120, 0.0f, 15f);
                _set_desc("UI0901", amount);
                break;
            case JClass.EMoneyType.ePvpCompass:
                _set_icon(true, "bluekey", 120, 120, +90.0f, 15f);
                _set_desc("UI0912", amount);
                break;
			case JClass.EMoneyType.eUnitSelector_4:
				_set_icon(false, "iconselectticket", 150, 170, 0.0f, 15f);
				_set_desc("UI0926", 0);
				break;
            // These types build no icon or label, but the frame and the effect below are still
            // added.
            case JClass.EMoneyType.eFamePoint:
            case JClass.EMoneyType.eCostume:
                // none
                break;

            default:
                break;
        }

        // The frame and the optional effect follow the switch for every type, including types the
        // switch does not list.
        _set_frame();
        if (show_effect)
        {
            EffectSys.EffGUICreator effgui = this.gameObject.AddComponent<EffectSys.EffGUICreator>();
            if (effgui != null)
            {
                // AddComponent has already run the new component's OnEnable before eff_name is
                // assigned, so switching enabled off and on runs it again with the name in place.
                effgui.eff_name = "reward";
                effgui.enabled = false;
                effgui.enabled = true;
            }
        }
    }

    private void _set_icon(bool use_sprite, string image, int dmX, int dmY, float rot, float y)
    {
        _get_widget();
        // Sprite icons set a sprite name on the prefab's UISprite. Texture icons load the named
        // texture from the texture container.
        GameObject preb = ContainerSys.GUIContainer.single.GetGUI(use_sprite ? "productsprite" : "producttexture");
        GameObject obj = (GameObject)Instantiate(preb);
        obj.name = use_sprite ? "sprite" : "texture";
        int change = 0;
        // With a forced size the icon's vertical offset becomes 0, while the party and item coupon
        // icons get 15 extra pixels and an offset of 6. For change_size 100, a coupon icon becomes
        // 115 by 115 at y 6 and a gold coin 100 by 100 at y 0.
        if(change_size > -1)
        {
            y = 0.0f;

            if(image == "btniconparty" || image == "btniconitem")
            {
                change = 15;
                y = 6.0f;
            }
        }
        obj.transform.parent = this.transform;
        obj.transform.localPosition = new Vector3(0.0f, y, 0.0f);
        obj.transform.localScale = Vector3.one;

        UIWidget ow = obj.GetComponent<UIWidget>();
        // One above this widget, so the icon draws over the frame.
        ow.depth = widget.depth + 1;

        UIWidget uiIcon;
        if (use_sprite)
        {
            UISprite oi = obj.GetComponent<UISprite>();
            oi.spriteName = image;
            uiIcon = oi;
        }
        else
        {
            UITexture oi = obj.GetComponent<UITexture>();
            oi.mainTexture = ContainerSys.UITexContainer.single.GetTex(image);
            uiIcon = oi;
        }
        // The rotation is in degrees about the z axis, so the icon turns in the screen plane.
        uiIcon.transform.localRotation = Quaternion.AngleAxis(rot, Vector3.forward);

        if(change_size > -1)
        {
            uiIcon.width = change_size + change;
            uiIcon.height = change_size + change;
        }
        else
        {
            uiIcon.width = dmX;
            uiIcon.height = dmY;
        }
    }

    private void _set_frame()
    {
        _get_widget();
        if (!show_frame)
            return;
        GameObject preb = ContainerSys.GUIContainer.single.GetGUI("productframe");
        GameObject obj = (GameObject)Instantiate(preb);
        obj.name = "frame";
        obj.transform.parent = this.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        UIWidget ow = obj.GetComponent<UIWidget>();
        // Same depth as this widget, below the icon and the labels.
        ow.depth = widget.depth;

    }

    private void _set_desc(string desc, int amount)
    {
        _get_widget();
        // With show_desc off, the label is only the count: gold 250 shows "250". With it on, gold
        // 250 shows the localized name, a space, then "250". When both parts are empty, no label
        // object is created.
        if (!show_desc)
            desc = string.Empty;
        else
            desc = Strings.GetSTR(desc);

        if (amount > 0)
        {
            if (desc.Length > 0)
                desc += " ";
            desc += amount.ToString();
        }

        if (desc.Length == 0)
            return;

        GameObject preb = ContainerSys.GUIContainer.single.GetGUI("productdesc");
        GameObject obj = (GameObject)Instantiate(preb);
        obj.name = "desc";
        UILabel ol = obj.GetComponent<UILabel>();
        ol.pivot = (align_left) ? UIWidget.Pivot.Left : UIWidget.Pivot.Center;
        obj.transform.parent = this.transform;
        obj.transform.localPosition = new Vector3(pos_desc.x, pos_desc.y, 0.0f);
        obj.transform.localScale = new Vector3(desc_scale, desc_scale, 1.0f);
        ol.depth = widget.depth + 2;
        ol.text = desc;
    }

    private void _set_unit_desc(int minGrade, int maxGrade, int amount)
    {
        _set_icon(false, "btniconparty", 135, 135, 0.0f, 28f);
        // Detail mode shows the grade range plus a separate count label. Otherwise the label is a
        // generic coupon name with no count.
        if (show_detail_desc)
            _set_desc_detail("UI0015", minGrade, maxGrade, amount);
        else
            _set_desc("UI0360", 0);
    }

    private void _set_item_desc(int minGrade, int maxGrade, int amount)
    {
        _set_icon(false, "btniconitem", 135, 135, 0.0f, 28f);
        if (show_detail_desc)
            _set_desc_detail("UI0013", minGrade, maxGrade, amount);
        else
            _set_desc("UI0361", 0);
    }

    /// <summary>
    /// Grade text is prefix+min, plus prefix+max only when max is above min, then the suffix. For
    /// example (2,5) builds strGradePrefix "2" strGradePrefix "5" strSuffix.
    /// </summary>
    private void _set_desc_detail(string desc, int minGrade, int maxGrade, int amount)
    {
        _get_widget();

        if (show_desc)
        {
            string strGradePrefix = Strings.GetSTR("UI0792");
            string strSuffix = Strings.GetSTR(desc);
            desc = strGradePrefix + minGrade.ToString();
            if (maxGrade > minGrade)
                desc += (strGradePrefix + maxGrade.ToString());
            desc += strSuffix;

            GameObject preb1 = ContainerSys.GUIContainer.single.GetGUI("productdesc");
            GameObject obj1 = (GameObject)Instantiate(preb1);
            obj1.name = "desc";
            UILabel ol1 = obj1.GetComponent<UILabel>();
            ol1.pivot = (align_left) ? UIWidget.Pivot.Left : UIWidget.Pivot.Center;
            obj1.transform.parent = this.transform;
            obj1.transform.localPosition = new Vector3(pos_desc.x, pos_desc.y, 0.0f);
            obj1.transform.localScale = new Vector3(desc_scale, desc_scale, 1.0f);
            ol1.depth = widget.depth + 2;
            ol1.text = desc;
        }

        // The count label is built even when show_desc is off, so the amount still shows. For
        // amount 3 it reads "×3", placed at (45, -10), tilted 10 degrees and scaled 1.5.
        if (amount <= 0)
            return;

        GameObject preb2 = ContainerSys.GUIContainer.single.GetGUI("productdesc");
        GameObject obj2 = (GameObject)Instantiate(preb2);
        obj2.name = "count";
        UILabel ol2 = obj2.GetComponent<UILabel>();
        ol2.pivot = (align_left) ? UIWidget.Pivot.Left : UIWidget.Pivot.Center;
        obj2.transform.parent = this.transform;
        obj2.transform.localPosition = new Vector3(45.0f, -10.0f, 0.0f);
        obj2.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 10.0f));
        obj2.transform.localScale = new Vector3(1.5f, 1.5f, 1.0f);
        ol2.depth = widget.depth + 2;
        ol2.text = "×" + amount.ToString();
    }

    public void SetUnit(long id)
    {
        _get_widget();

        Clear();

        // Slots are created through GUIMgr.Create instead of Instantiate.
        GameObject preb = ContainerSys.GUIContainer.single.GetGUI("FrameLineupSlot");
        GameObject obj = GUIMgr.single.Create(preb);
        obj.name = "unit";

        FramePartySlot slot = obj.GetComponent<FramePartySlot>();
        // The collider-off state is set both before Init and after it, so the slot ends in that
        // state whatever Init does.
        slot.slotState = FramePartySlot.EState.eColliderOff;
        slot.SetDepth(widget.depth + 1);
        slot.Init(-1, id);
        slot.slotState = FramePartySlot.EState.eColliderOff;

        obj.transform.parent = this.transform;
        // Only the position is reset here, while SetUnitRes also resets the scale.
        obj.transform.localPosition = Vector3.zero;

        //refresh effect
        if (show_effect)
        {
            // Here the effect component comes from the slot prefab instead of being added, and it
            // is only enabled, not cycled.
            EffectSys.EffGUICreator effgui = obj.GetComponent<EffectSys.EffGUICreator>();
            {
                effgui.eff_name = "reward";
                effgui.enabled = true;
            }
        }
    }

    public void SetUnitRes(short id)
    {
        _get_widget();

        Clear();

        GameObject preb = ContainerSys.GUIContainer.single.GetGUI("UnitResSlot");
        GameObject obj = GUIMgr.single.Create(preb);
        obj.name = "unit_res";

        FrameUnitResSlot slot = obj.GetComponent<FrameUnitResSlot>();
        slot.SetDepth(widget.depth + 1);
        slot.SetDictUnitID(id);

        obj.transform.parent = this.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;

        //refresh effect
        if (show_effect)
        {
            EffectSys.EffGUICreator effgui = obj.GetComponent<EffectSys.EffGUICreator>();
            {
                effgui.eff_name = "reward";
                effgui.enabled = true;
            }
        }
    }

    public void SetItem(long id)
    {
        _get_widget();

        Clear();

        GameObject preb = ContainerSys.GUIContainer.single.GetGUI("FrameItemSlot");
        GameObject obj = GUIMgr.single.Create(preb);
        obj.name = "item";

        FrameItemSlot slot = obj.GetComponent<FrameItemSlot>();
        // Like the unit slot's state, this flag is set before Init.
        slot.m_bColliderOff = true;
        slot.SetDepth(widget.depth + 1);
        slot.Init(-1, -1, id);

        obj.transform.parent = this.transform;
        obj.transform.localPosition = Vector3.zero;


        //refresh effect
        if (show_effect)
        {
            EffectSys.EffGUICreator effgui = obj.GetComponent<EffectSys.EffGUICreator>();
            {
                effgui.eff_name = "reward";
                effgui.enabled = true;
            }
        }
    }
}
