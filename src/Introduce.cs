/*
 * Shows an animated info panel for the unit nearest the player in the home and visit-home scenes.
 * Start gathers the child widgets into arrays, with uiElt holding all 18 text, mark and star
 * widgets in display order. Each frame Update finds the nearest unit and drops the current focus
 * when that unit changes or disappears. Only once the panel has fully faded out does FocusUnit
 * fill in the new unit's level, class icon and class letters. rateShow then rises or falls, and
 * each widget and box scales and fades in a staggered sequence.
 */
using UnityEngine;

using UnitSys;

public class Introduce : MonoBehaviour
{
	/// <summary>
	/// True while the panel should be showing transFocus; Update clears it when the nearest unit
	/// changes, which starts the fade-out.
	/// </summary>
	private bool fadein = false;
	public float speed = 0.1f;
	/// <summary>
	/// Show progress from 0 to 1. A new unit is focused only when this is back at exactly 0, so the
	/// old panel always fully hides first.
	/// </summary>
	private float rateShow = 0;

	/// <summary>
	/// Share of the 0..1 range each element takes to animate in; element start times are spread
	/// over the remaining 1 - rateMoving.
	/// </summary>
	public float rateMoving = 0.3f;
	public float rateMovingBox = 0.6f;

	private UISprite[] boxs = new UISprite[4];
	private UILabel[] uiLV = new UILabel[2];
	private UILabel[] uiLVValue = new UILabel[2];
	private static readonly int max_class_name_length = 7;
	private UILabel[] uiClass = new UILabel[max_class_name_length];
	private UISprite[] uiStar = new UISprite[6];
	/// <summary>
	/// Slots 0-1 level labels, 2-3 level digits, 4 class mark, 5-11 class letters, 12-17 stars;
	/// Update relies on this layout.
	/// </summary>
	private UIWidget[] uiElt = new UIWidget[18];

	private Transform transFocus = null;
	private UITexture mark;
	/// <summary>
	/// Unit grade; Update dims star widgets beyond this count.
	/// </summary>
	private int starMax;

	void Start()
	{
		boxs[0] = Any.GetChild<UISprite>(transform, "Box");
		boxs[1] = Any.GetChild<UISprite>(transform, "BoxMark");
		boxs[2] = Any.GetChild<UISprite>(transform, "Circle0");
		boxs[3] = Any.GetChild<UISprite>(transform, "Circle1");

		for(int i=0; i<2; i++)
		{
			uiLV[i] = Any.GetChild<UILabel>(transform, "LabelLV" + i);
			uiElt[i] = uiLV[i];
		}
		// Filling in reverse still maps uiLVValue[i] to slot i+2, so the order has no effect on
		// the layout.
		for(int i=1; i>=0; i--)
		{
			uiLVValue[i] = Any.GetChild<UILabel>(transform, "LabelLVValue" + i);
			uiElt[i+2] = uiLVValue[i];
		}
		mark = Any.GetChild<UITexture>(transform, "Mark");
		uiElt[4] = mark;
		
		for(int i=0; i<max_class_name_length; i++)
		{
			uiClass[i] = Any.GetChild<UILabel>(transform, "LabelClass" + i);
			uiClass[i].text = string.Empty;
			uiElt[i+5] = uiClass[i];
		}

		for(int i=0; i<6; i++)
		{
			uiStar[i] = Any.GetChild<UISprite>(transform, "Star" + i);
			uiElt[i+12] = uiStar[i];
		}
	}

	/// <summary>
	/// Forces the unit into its idle animation. It returns before starting the fade-in when the
	/// transform has no UnitBuilder.
	/// </summary>
	private void FocusUnit(Transform trans)
	{
		transFocus = trans;

		UnitBuilder ub = trans.GetComponentInChildren<UnitBuilder>();
		if(ub && ub.catAni != AniCat.Idle)
			ub.PlayAnimation(AniCat.Idle);
		if(!ub)
			return;

		fadein = true;

		int nLv = DictSys.DictUnity.single.InfoSettings.GetUnitLv(DictSys.DictUnity.single.InfoUnit.GetMaxUnitLv(ub.infoDicUnit.m_byGrade), (int)ub.infoUnit.m_nUnitExp);
		starMax = ub.infoDicUnit.m_byGrade;

		// Level is capped at 99 and padded to two digits: level 7 gives "07", so uiLVValue[0]
		// shows the ones digit "7" and uiLVValue[1] shows the tens digit "0".
		string strLevel = Mathf.Min(99, nLv).ToString("00");
		uiLVValue[0].text = "" + strLevel[1];
		uiLVValue[1].text = "" + strLevel[0];

		string szClassIntial = Stat.classIntial[(int)ub.infoDicUnit.m_eClass];
		mark.mainTexture = ContainerSys.UITexContainer.single.GetTex("IconClass" + szClassIntial);

		// X offset of each class-letter label, chosen per class so that names of different lengths
		// are spaced to fit; trailing 175 entries are slots the name does not fill.
		int[] pos_x = new int[]{-10,65,140,175,175,175,175}; // default
		switch(ub.infoDicUnit.m_eClass)
		{
		case JDict.EUnitClass.eGN:
			int[] posXGN = new int[]{ -30,10,40,70,112,147,175 };
			pos_x = posXGN; break;
		case JDict.EUnitClass.eFT:
			int[] posXFT = new int[]{ -30,0,32,74,108,143,175 };
			pos_x = posXFT; break;
		case JDict.EUnitClass.eHN:
			int[] posXHN = new int[]{ -25,20,63,100,138,175,175};
			pos_x = posXHN; break;
		case JDict.EUnitClass.eMG:
			int[] posXMG = new int[]{ -15,40,80,120,175,175,175 };
			pos_x = posXMG; break;
		case JDict.EUnitClass.ePR:
			int[] posXPR = new int[]{ -30,5,32,64,105,138,175 };
			pos_x = posXPR; break;
		}

		for(int i=0;i<uiClass.Length;++i)
		{
			if(uiClass[i].gameObject.activeSelf == false)
				uiClass[i].gameObject.SetActive(true);

			if(i>=pos_x.Length) break;

			uiClass[i].transform.localPosition = new Vector3(pos_x[i], uiClass[i].transform.localPosition.y, uiClass[i].transform.localPosition.z);
		}

		// One character per label; letters past the seventh are dropped, and unused labels are
		// blanked.
		string szClassName = Strings.GetSTR(Stat.codeClassName[(int)ub.infoDicUnit.m_eClass]);
		for(int i=0; i< max_class_name_length; ++i)
		{
			if(uiClass[i] == null) continue;

			if(i< szClassName.Length)
				uiClass[i].text = "" + szClassName[i];
			else
				uiClass[i].text = string.Empty;
		}
	}

	void Update()
	{
		Transform nearest = null;

		if(SceneSys.SceneMgr.single.GetState() == SceneSys.SceneMgr.EState.Home)
			nearest = WorldHome.single.GetNearestUnit();
		else if(SceneSys.SceneMgr.single.GetState() == SceneSys.SceneMgr.EState.VisitHome)
			nearest = WorldVisitHome.single.GetNearestUnit();

		if(fadein)
		{
			if(nearest == null || transFocus != nearest)
			{
				fadein = false;
				transFocus = nearest;
			}
		}
		else
		{
			// Refocus only after a full fade-out, never while the panel is partly visible.
			if(rateShow == 0 && nearest)
			{
				FocusUnit(nearest);
			}
		}

		// Fading out runs at twice the fade-in speed.
		if(fadein)
			rateShow += Time.deltaTime * speed;
		else
			rateShow -= Time.deltaTime * speed * 2.0f;
		rateShow = Mathf.Clamp(rateShow, 0, 1);

		// finish is the index of the last class letter; stars occupy 12..17, below fxstart.
		int finish = 11;
		int fxstart = 18;

		// With rateMoving 0.3 this is 0.7/17 ≈ 0.041, so element 17 starts at rateShow 0.7 and is
		// fully shown at 1.0.
		float rateTerm = ((1.0f-rateMoving)/(fxstart-1));

		for(int i=0; i<fxstart; i++)
		{
			if(uiElt[i] == null) continue;

			UIWidget elt = uiElt[i];

			float target = rateTerm*i;
			float nowrate = (rateShow - target) / rateMoving;
			nowrate = Mathf.Clamp(nowrate, 0, 1);

			// Quarter sine wave eases out, scaling width and alpha from 0 to 1.
			float value = Mathf.Sin(nowrate*Mathf.PI*0.5f);
			elt.transform.localScale = new Vector3(value, 1, 1);

			if(i > finish && i < fxstart)
				if(i > finish + starMax)
					value = value * 0.3f;

			elt.alpha = value;
		}

		// Four boxes stagger by (1 - 0.6)/3 ≈ 0.133 with the defaults; fill grows linearly while
		// alpha uses the sine ease.
		rateTerm = ((1.0f-rateMovingBox)/3);
		
		for(int i=0; i<4; i++)
		{
			float target = rateTerm*i;
			float nowrate = (rateShow - target) / rateMovingBox;
			nowrate = Mathf.Clamp(nowrate, 0, 1);
			
			float value = Mathf.Sin(nowrate*Mathf.PI*0.5f);

			boxs[i].fillAmount = nowrate;
			boxs[i].alpha = value;
		}
	}
}
