/*
 * Turns a monster's cell index in a spreadsheet pattern into grid coordinates. Subclasses add
 * either a random pattern type or a boss monster ID.
 */
using SCDef;

namespace JDict
{
    public class JDictMonPatternBase
    {
        protected byte m_byExcelIndex;

        public JDictMonPatternBase()
        {
        }
        private static byte maxRow = 3;

        /// <summary>
        /// Write-only; it sets the index that x and z are derived from.
        /// </summary>
        public byte i
        {
            set { m_byExcelIndex = value; }
        }

        /// <summary>
        /// x is the column, index / 3: index 7 gives 2.
        /// </summary>
        public int x
        {
            get { return (int)(m_byExcelIndex / maxRow); }
        }

        /// <summary>
        /// z counts rows from the bottom: index 7 gives 2 - (7 - 6) = 1, and index 6 gives 2.
        /// </summary>
        public int z
        {
            get { return (int) (maxRow - 1 - (m_byExcelIndex - (maxRow*x))); }
        }
    }

    public class JDictMonRanPattern : JDictMonPatternBase
    {
        public EMonPattType m_ePattType;
        public JDictMonRanPattern(byte byIdx, EMonPattType eType)
        {
            m_byExcelIndex = byIdx;
            m_ePattType = eType;
        }
    }

    public class JDictMonBossPattern : JDictMonPatternBase
    {
        public short m_sMonID = -1;
        public JDictMonBossPattern(byte byIdx, short sMonID)
        {
            m_byExcelIndex = byIdx;
            m_sMonID = sMonID;
        }
    }

}
