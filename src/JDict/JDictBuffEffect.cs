/*
 * Loads buff effect rows from a tab-separated table into a dictionary keyed by ID. Each row
 * becomes a JDictBuffEffectInfo with a duration, an effect name and up to three type/value pairs.
 * LoadInfo must run before m_dicBuffEffect is read, and ShowDataCount reports how many rows it
 * stored.
 */
using System.Collections.Generic;
using System.Globalization;
using UtilSys;

namespace JDict
{
	public class JDictBuffEffect 
	{
		public Dictionary<string, JDictBuffEffectInfo> m_dicBuffEffect = new Dictionary<string, JDictBuffEffectInfo>();

        public JDictBuffEffect()
        {
        }

        public string ShowDataCount()
        {
            return "" + m_dicBuffEffect.Count + " buff effects loaded";
        }

        public bool LoadInfo(string path)
        {
            List<List<Dictionary<string, string>>> excels;
            List<string> sheets = new List<string>();
            sheets.Add("xls.BuffEffect");

            // Only one sheet is requested, so excels[0] holds its rows; if the read fails, nothing
            // is added and false is returned.
            if (false == JUtil.ReadTabTxt(path, sheets, out excels))
            {
                return false;
            }
            
            int curIdx = 0;

            foreach (Dictionary<string, string> row in excels[0])
            {
                JDictBuffEffectInfo buffEffect = new JDictBuffEffectInfo();
                buffEffect.m_strID = row["ID"];
                buffEffect.m_fTimeLength = float.Parse(row["Time"], CultureInfo.InvariantCulture);
                buffEffect.m_strEffectName = row["Effect"];


                // Columns Type0 to Type2 are read in order, and a negative type ends the list:
                // Type0=3, Type1=-1 yields one effect, and Value1 is never parsed.
                for(int i = 0; i < 3; ++i)
                {
                    JDictEffective effective = new JDictEffective();
                    effective.m_nType = int.Parse(row["Type"+i]);
                    if (effective.m_nType < 0) break;
                    effective.m_fValue = float.Parse(row["Value"+i], CultureInfo.InvariantCulture);

                    buffEffect.listEffectiveness.Add(effective);
                }

                ++curIdx;
                // Dictionary.Add throws on a duplicate ID, and the rows stored before it stay in
                // the dictionary.
                m_dicBuffEffect.Add(buffEffect.m_strID, buffEffect);
            }

			return true;
		}
	}

}
