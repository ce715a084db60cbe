/*
 * Plain data record for one unit: ID, grade, names, story and class.
 */
using JDict;

public class JDictBundleUnitInfo
{
	public short	m_sUnitID;
	public byte		m_byGrade;
	public string	m_strResInitial;
	public string	m_strTitle;
	public string	m_strName;

	public string 	m_strStoryID;

	public EUnitClass m_eClass;
}
