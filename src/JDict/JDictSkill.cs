/*
 * Holds skill rows and looks them up by ID. LoadInfo reads the Skill and MonSkill sheets into one
 * dictionary keyed by the SkillID text. Only the first sheet supplies the Bonus flag, so MonSkill
 * entries keep the constructor's true. GetStrIcon derives an icon name tinted by unit attribute
 * from the stored icon text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UtilSys;

namespace JDict
{
	public class JDictSkillInfo
	{
		public int			m_iSkillID	= -1;
		public string		m_strSkillID;
		public JFloat		m_fAtkPower;
		public JFloat		m_fCoolTime;
		public string		m_strSkillName;
		public string		m_strSkillActionTooltip;
		public string		m_strSkillTooltip;
		public string		m_strAniName;
		public string		m_strEvtName;
		public string		m_strBuffID;
		public bool			m_bBonusCharge;

		private string		m_strIconNameOrigin;
		public string m_strIconName
		{
			get {return m_strIconNameOrigin; }
			set {m_strIconNameOrigin = value; }
		}
		
		/// <summary>
		/// These defaults stay in place when a sheet leaves the matching column out or empty.
		/// </summary>
		public JDictSkillInfo()
		{
			m_fAtkPower = 0;
			m_fCoolTime = 0;
			m_bBonusCharge = true;
			
			//Skill Default
			m_strSkillName = "-";
			m_strSkillActionTooltip = string.Empty;
			m_strSkillTooltip = "-";
		}
		
		public string GetStrIcon(EUnitAttr eAttr)
		{
			// Text before the first '[' is the base name. "Fire[x" with eRED gives "Fire_RED", and
			// "Fire" with no bracket is returned as is.
			string[] strSplitIcon = m_strIconNameOrigin.Split('[');
			
			if(strSplitIcon.Length == 1)
			{
				return strSplitIcon[0];
			}
			else
			{
				switch(eAttr)
				{
				case EUnitAttr.eRED:
					return strSplitIcon[0] + "_RED";
				case EUnitAttr.eBLUE:
					return strSplitIcon[0] + "_BLUE";
				case EUnitAttr.eGREEN:
					return strSplitIcon[0] + "_GREEN";
				case EUnitAttr.eWHITE:
					return strSplitIcon[0] + "_WHITE";
				case EUnitAttr.eBLACK:
					return strSplitIcon[0] + "_BLACK";
				default:
					// Other attributes get the full stored text, bracket included.
					return m_strIconNameOrigin;
				}
			}
		}
	}
	
	public class JDictSkill
	{
		public Dictionary<string, JDictSkillInfo>	m_dicSkill;

		public string ShowDataCount()
		{
			return (m_dicSkill.Count + " skills loaded");
		}

		public bool LoadInfo(string path)
		{
			// ShowDataCount and GetSkillInfo use this dictionary directly, so LoadInfo must run
			// first.
			m_dicSkill = new Dictionary<string, JDictSkillInfo>();

			List<List<Dictionary<string, string>>> retList;
			List<string> xmlNodeList = new List<string>();
			xmlNodeList.Add("xls.Skill");
			xmlNodeList.Add("xls.MonSkill");
			if (JUtil.ReadTabTxt(path, xmlNodeList, out retList) == false)
			{
				return false;
			}
			
			// Both sheets feed the same dictionary, so a SkillID present in both makes Add throw.
			for(int i = 0; i < 2; ++ i)
			{
				foreach (Dictionary<string, string> data in retList[i])
				{
					JDictSkillInfo jInfo = new JDictSkillInfo();
					jInfo.m_strSkillID = data["SkillID"];
					// TryParse writes 0 on failure, so a non-numeric SkillID leaves m_iSkillID at
					// 0 rather than -1.
					int.TryParse(jInfo.m_strSkillID, out jInfo.m_iSkillID);
					jInfo.m_fCoolTime = Convert.ToSingle(data["Cooltime"], CultureInfo.InvariantCulture);
					jInfo.m_fAtkPower = Convert.ToSingle(data["AtkPower"], CultureInfo.InvariantCulture);
					jInfo.m_strSkillName = Strings.GetSTR(data["Skillname"]);
					jInfo.m_strBuffID = data["BuffID"];

					if(i == 0)
						jInfo.m_bBonusCharge = (data["Bonus"] == "O");

					if(data["ActionTooltip"].Length > 0)
						jInfo.m_strSkillActionTooltip = Strings.GetSTR(data["ActionTooltip"]);
					
					// Animation and event names are stored lower-case.
					jInfo.m_strAniName = data["Animation"].ToLower();
					jInfo.m_strEvtName = data["Event"].ToLower();
					jInfo.m_strIconName = data["SkillIcon"];
					
					m_dicSkill.Add(jInfo.m_strSkillID, jInfo);
				}
			}

			return true;
		}

		public JDictSkillInfo GetSkillInfo(string id)
		{
			JDictSkillInfo jOut;
			// Returns null for an unknown id.
			m_dicSkill.TryGetValue(id, out jOut);
			return jOut;
		}
	}
}
