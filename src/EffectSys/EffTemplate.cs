using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace EffectSys
{
	/// <summary>
	/// One effect of the effect XML: &lt;effect name=".." time=".." layer=".."&gt; with its children
	/// (see EffObj) and its event keys (&lt;key key="hit_target" time=".." .../&gt;, read by EventKey).
	/// </summary>
	public class EffTemplate
	{
		public string name = string.Empty;
		public float time = 1f;					// seconds the effect lives
		public int layer = 0;					// 0: the layer of the unit or GUI it is made on
		public List<EffObj> listObj = new List<EffObj>();
		public List<EventSys.EventKey> listKey = new List<EventSys.EventKey>();

		// The keys that hit or buff the targets ("hit_target", "buff_target").
		public void GetHitBuffKeyList(out List<EventSys.EventKey> listHitKey)
		{
			listHitKey = listKey.FindAll(key => key.key == "hit_target" || key.key == "buff_target");
		}

		public static EffTemplate Read(XmlElement elt)
		{
			EffTemplate template = new EffTemplate();
			template.name = elt.GetAttribute("name");
			if (elt.HasAttribute("time"))
				template.time = float.Parse(elt.GetAttribute("time"), CultureInfo.InvariantCulture);
			if (elt.HasAttribute("layer"))
				template.layer = int.Parse(elt.GetAttribute("layer"), CultureInfo.InvariantCulture);

			foreach (XmlNode node in elt.ChildNodes)
			{
				XmlElement eltChild = node as XmlElement;
				if (eltChild == null)
					continue;

				if (eltChild.Name == "key")
				{
					template.listKey.Add(new EventSys.EventKey(eltChild));
					continue;
				}

				EffObj obj = EffObj.Read(eltChild);
				if (obj != null)
					template.listObj.Add(obj);
			}
			return template;
		}
	}
}
