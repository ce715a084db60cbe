/*
 * Parses a tab-separated unit sheet from a text asset and keeps the public RED units that pass the
 * type filters. It groups them by lowercased ResInitial, with each group sorted by ascending
 * Grade. Start parses over several frames and shows the first unit, and after that Update calls
 * ShowNextStory every m_showDelay seconds of real time. ShowNextStory shows one unit of the
 * current group per call. When the group runs out, SelectStory draws another group at random from
 * a pool that is refilled only once it is empty, so every group appears once per round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UtilSys;

public class BundleHelperUnitshow : MonoBehaviour
{
    /// <summary>
    /// Seconds of real time between two shown units.
    /// </summary>
    public float m_showDelay = 15f;

    string m_strError = string.Empty;
    UITexture m_uiFace;
    UILabel m_uiTitle;
    UILabel m_uiName;
    UILabel m_uiStory;
    TweenAlpha m_uiTween;

    [HideInInspector]
    public TextAsset m_txUnitData;
    [HideInInspector]
    public Texture[] m_txList;

    bool m_bCompleteLoad = false;
    float m_fShowStart = 0f;
    Dictionary<string, List<JDictBundleUnitInfo>> m_dicUnitList = new Dictionary<string, List<JDictBundleUnitInfo>>();
    List<JDictBundleUnitInfo> m_listCurStory = new List<JDictBundleUnitInfo>();
    /// <summary>
    /// Keys of the groups not yet shown in the current round; SelectStory removes each key it
    /// picks.
    /// </summary>
    List<string> m_listStoryPool = new List<string>();
    /// <summary>
    /// Starts above any group size, so the first ShowNextStory call goes straight to SelectStory.
    /// </summary>
    int m_nCurStoryIdx = 99;
    static Dictionary<string, int> gd = default(Dictionary<string, int>);

    void Awake()
    {
        this.m_uiFace = Any.GetChild<UITexture>(base.transform, "CharFace");
        this.m_uiTween = this.m_uiFace.transform.GetComponent<TweenAlpha>();
        this.m_uiTitle = Any.GetChild<UILabel>(this.m_uiFace.transform, "Title");
        this.m_uiName = Any.GetChild<UILabel>(this.m_uiFace.transform, "Name");
        this.m_uiStory = Any.GetChild<UILabel>(this.m_uiFace.transform, "Story");
        this.m_uiFace.gameObject.SetActive(false);
    }

    IEnumerator Start()
    {
        if (m_txUnitData == null)
        {
            m_strError = "Cannot Load 'xls.Unit.txt'";
            yield break;
        }

        List<Dictionary<string, string>> dictSheet = new List<Dictionary<string, string>>();
        string str = m_txUnitData.text;
        string[] strLine = str.Split('\n');
        if (strLine.Length == 0)
        {
            m_strError = "'xls.Unit.txt' is empty.";
            yield break;
        }

        var strName = strLine[0].Split('\t');
        JUtil.RemoveLast(ref strName[strName.Length - 1]);

        int iMaxName = 0;
        // Counts header columns up to the first empty name and ignores the columns after it, so a
        // header of A, B, empty, C gives iMaxName 2.
        for (int name = 0; name < strName.Length; name++)
        {
            if (strName[name] == string.Empty)
                break;
            iMaxName++;
        }

        // Row 0 is the header, and the last element from Split is never parsed; each row needs at
        // least iMaxName fields.
        for (int line = 1; line < strLine.Length - 1; line++)
        {
            Dictionary<string, string> dictLine = new Dictionary<string, string>();
            var strData = strLine[line].Split('\t');
            JUtil.RemoveLast(ref strData[strData.Length - 1]);
            for (int name = 0; name < iMaxName; name++)
            {
                dictLine.Add(strName[name], strData[name]);
            }
            dictSheet.Add(dictLine);
        }

        foreach (var row in dictSheet)
        {
            // A row is kept only if Public is o in either case, Attribute is RED, CharType is a
            // single character other than M or N, and neither OnlyUpg nor OnlyExp is O.
            if (row["Public"].ToLower() != "o")
                continue;

            string strAttribute = row["Attribute"];
            if (strAttribute != "RED") continue;

            char cCharType = System.Convert.ToChar(row["CharType"]);
            if (cCharType == 'M' || cCharType == 'N') continue;

            char cOnlyUpg = row["OnlyUpg"].Length > 0 ? System.Convert.ToChar(row["OnlyUpg"]) : ' ';
            char cOnlyExp = row["OnlyExp"].Length > 0 ? System.Convert.ToChar(row["OnlyExp"]) : ' ';
            if (cOnlyUpg == 'O' || cOnlyExp == 'O') continue;

            JDictBundleUnitInfo jInfo = new JDictBundleUnitInfo();
            jInfo.m_sUnitID = System.Convert.ToInt16(row["UnitID"]);
            jInfo.m_byGrade = System.Convert.ToByte(row["Grade"]);
            jInfo.m_strResInitial = row["ResInitial"].ToLower();
            string title = row["Title"];
            if (title.Length > 0)
            {
                jInfo.m_strTitle = Strings.GetSTR(title);
            }
            jInfo.m_strName = Strings.GetSTR(row["Name"]);
            jInfo.m_strStoryID = row["Story"];

            string strClass = row["Class"];
            switch(strClass) 
            {
                case "GN": jInfo.m_eClass = JDict.EUnitClass.eGN; break;
                case "FT": jInfo.m_eClass = JDict.EUnitClass.eFT; break;
                case "HN": jInfo.m_eClass = JDict.EUnitClass.eHN; break;
                case "MG": jInfo.m_eClass = JDict.EUnitClass.eMG; break;
                case "PR": jInfo.m_eClass = JDict.EUnitClass.ePR; break;
	            case "MON": jInfo.m_eClass = JDict.EUnitClass.eMON; break;
                case "BOS": jInfo.m_eClass = JDict.EUnitClass.eBOSS; break;
                // This continue applies to the foreach, so a row with an unknown class is logged
                // and dropped.
                default: Debug.LogError("failed to load unit class! : "+ strClass.ToString()); continue;
            }

            // The first unit with a given ResInitial creates its group and adds the key to the
            // story pool, so the pool starts with each key once.
            if (!m_dicUnitList.ContainsKey(jInfo.m_strResInitial))
            {
                m_dicUnitList.Add(jInfo.m_strResInitial, new List<JDictBundleUnitInfo>());
                m_listStoryPool.Add(jInfo.m_strResInitial);
            }
            m_dicUnitList[jInfo.m_strResInitial].Add(jInfo);

            // Yields after each kept row so that parsing spreads across frames.
            yield return new WaitForSeconds(0f);
        }

        IDictionaryEnumerator e = (IDictionaryEnumerator)m_dicUnitList.GetEnumerator();
        e.Reset();
        while(e.MoveNext()) 
        {
            List<JDictBundleUnitInfo> list = (List<JDictBundleUnitInfo>) e.Value;
            // Orders each group by ascending Grade; List.Sort is not stable, so units of equal
            // grade may end up in any order.
            list.Sort((x,y) => {
                if(x.m_byGrade < y.m_byGrade) return -1;
                if (x.m_byGrade > y.m_byGrade) return 1;
                return 0;
            });
        }

        m_bCompleteLoad = true;
        // Setting the start time here makes the first change driven by Update come m_showDelay
        // seconds after the first unit is shown.
        m_fShowStart = Time.realtimeSinceStartup;
        ShowNextStory();
    }

    void Update()
    {
        // Once Start has set an error, it is logged every frame and no story is shown.
        if (m_strError != string.Empty)
        {
            UnityEngine.Debug.LogError(m_strError);
            return;
        }
        if (Time.realtimeSinceStartup - m_fShowStart < m_showDelay)
        {
            return;
        }
        if (!m_bCompleteLoad)
        {
            return;
        }
        
        m_fShowStart = Time.realtimeSinceStartup;
        ShowNextStory();
    }

    Texture GetTex(string name)
    {
        // The key passed in is the lowercased ResInitial, so texture names are lowercased before
        // comparing; the first match wins, and null means no texture matched.
        for (int a = 0; a < m_txList.Length; ++a)
        {
            if (m_txList[a].name.ToLower() == name)
            {
                return m_txList[a];
            }
        }
        return null;
    }

    void ShowNextStory()
    {
        // The null case covers a failed SelectStory, where TryGetValue leaves m_listCurStory null,
        // so the next call tries another pick.
        if (m_listCurStory == null || m_nCurStoryIdx >= m_listCurStory.Count)
        {
            if (!SelectStory())
            {
                return;
            }
            m_nCurStoryIdx = 0;
        }

        m_uiFace.mainTexture = GetTex(m_listCurStory[m_nCurStoryIdx].m_strResInitial);
        m_uiName.text = m_listCurStory[m_nCurStoryIdx].m_strName;
        m_uiTitle.text = m_listCurStory[m_nCurStoryIdx].m_strTitle ?? string.Empty;
        m_uiStory.text = BundleHelperStr.GetStory(m_listCurStory[m_nCurStoryIdx].m_strStoryID);
        // Restarts the alpha tween from its beginning so that each unit fades in anew.
        m_uiTween.ResetToBeginning();
        m_uiTween.PlayForward();
        m_uiFace.gameObject.SetActive(true);
        m_nCurStoryIdx++;
    }

    /// <summary>
    /// Public hook that hides the face; nothing in this class calls it.
    /// </summary>
    public void FinishTween()
    {
        m_uiFace.gameObject.SetActive(false);
    }

    bool SelectStory()
    {
        // Refills the pool with every group key once a round is over; with three groups, each is
        // shown once before the next reset.
        if (m_listStoryPool.Count == 0)
        {
            foreach (var key in m_dicUnitList)
            {
                m_listStoryPool.Add(key.Key);
            }
            Debug.Log("Reset Story Pool.");
        }

        // Random.Range with int arguments excludes the upper bound, so any pool index can be
        // drawn.
        int iRandom = Random.Range(0, m_listStoryPool.Count);
        bool ret = true;

        if (!m_dicUnitList.TryGetValue(m_listStoryPool[iRandom], out m_listCurStory))
        {
            Debug.LogError("Cannot get story " + iRandom.ToString() + " / " + m_listStoryPool.Count.ToString());
            ret = false;
        }
        // The key is removed even when the lookup fails, so it is not drawn twice in one round.
        m_listStoryPool.RemoveAt(iRandom);
        return ret;
    }
}
