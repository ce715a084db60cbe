/*
 * Builds a horizontal row of star icons as children of this object, one per grade point, from a
 * shared star prefab. Every SetGrade overload ends in the three-argument version, which destroys
 * the existing children and lays out new stars. _init loads the prefab and its default size once.
 * SetSize and SetColor only set fields that the next rebuild reads, so they do not change stars
 * that are already built until the grade or blue flag changes.
 */
using UnityEngine;

public class GUIGradeSprite : MonoBehaviour
{
    public enum eSort {
	    None,
	    Left,
	    Right
    }
	
    public byte grade = 5;

    public eSort sortType;
    public float fixed_gap;
    public int depth_set = 1;

	private bool 	m_bCustomSize = false;
	private bool	m_bSetCol = false;
	private Color 	m_col;
	
    private GameObject prefabStar = null;

    private Vector2 sizeStar = Vector2.zero;
	
    private bool inited = false;
    private bool m_bIsBlue = false;
    private int numCreatedStar;

    void Awake()
    {
        _init();
    }

    void _init()
    {
        if(inited)
            return;
        inited = true;
        prefabStar = ContainerSys.GUIContainer.single.GetGUI("IconGradeStar");
        sizeStar.x = prefabStar.GetComponent<UIWidget>().width;
        sizeStar.y = prefabStar.GetComponent<UIWidget>().height;
    }
	
	public void SetSize(int width, int height)
	{
        _init();
		m_bCustomSize = true;
		sizeStar.Set(width,height);
	}

	public void SetColor(Color col)
	{
		m_bSetCol = true;
		// The alpha is dropped here, so the new color is always fully opaque.
		m_col = new Color(col.r,col.g,col.b);
	}

    public void SetGrade(byte grade)
    {
        SetGrade(grade, false);
    }

    public void SetGrade(byte grade, bool isBlue)
    {
        SetGrade(grade, sortType, isBlue);
    }
    public void SetGrade(byte grade, eSort sort, bool isBlue)
    {
        if(grade < 1)
            return;
        // A grade of 0 leaves the current stars as they are, and a repeat call with the same count
        // and style does no work.
        if(numCreatedStar == grade && m_bIsBlue == isBlue)
            return;

        m_bIsBlue = isBlue;
        // This removes every child, not only stars created here.
        for(int i = 0, max = transform.childCount; i < max; ++i)
            Destroy(transform.GetChild(i).gameObject);

        var star_count = grade;
        // The automatic gap gets tighter as the count grows; with grade 3 it is 0.8 - 2*0.06 =
        // 0.68 of a star width.
        float gap = (fixed_gap > 0.0f)? fixed_gap : 0.8f - (star_count - 1) * 0.06f;
        // Unsorted rows start at half the row width to the left so they are centred: with grade 3
        // and gap 0.68 they sit at -0.68w, 0 and 0.68w.
        var posX = (sort != eSort.None)? 0 : (star_count - 1) * sizeStar.x * gap * -0.5f;
        if(sort == eSort.Right)
            gap = -gap;

        var widget = GetComponent<UIWidget>();
        // Stars take depths one above the widget, or above depth_set, and count upward so each
        // star draws over the one before.
        var depth = (widget == null)? depth_set : widget.depth;

        numCreatedStar = 0;

        _init();

        for(int i = 0; i < star_count; i++)
        {
            GameObject star = GUIMgr.single.Create(prefabStar);
	        if(m_bCustomSize)
	        {
	            star.GetComponent<UIWidget>().width = (int)sizeStar.x;
	            star.GetComponent<UIWidget>().height = (int)sizeStar.y;
	        }

            depth++;
            star.transform.parent = transform;
            star.transform.localPosition = new Vector3(posX, 0, 0);
            star.transform.localScale = new Vector3(1, 1, 1);
            star.GetComponent<UIWidget>().depth = depth;
	
			if(m_bSetCol){
				Color tempCol = m_col;
				UISprite sprite = star.GetComponent<UISprite>();
				if(sprite)
					sprite.color = tempCol;
				}
				
			UISprite ico = star.GetComponent<UISprite>();
			if(ico)
			{
				string strSpriteName = "gradestar";
				if(isBlue) strSpriteName = "gradeblue";
				
				ico.spriteName = strSpriteName;
			}

			
            posX += gap * sizeStar.x;
            numCreatedStar ++;

        }
    }
}
