/*
 * Builds event keys from XML elements, checks units against a key's attribute, bone type and scale
 * filters, and runs each key by name through a handler kept in a static table shared by all keys.
 * The XML constructor reads numbered cmdN and valN attributes into arrays sized by the highest
 * index found, and reads named attributes into the key, timing, curve and filter fields. A handler
 * must be registered with RegisterRunable before Run is called for its key. Otherwise Run logs an
 * error and does nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;
using static Stat;


namespace EventSys
{
    //ani file -> ani state machine -> unit action -> EventKey -> perform
    public class EventKey
    {
        /// <summary>
        /// Shared by every EventKey instance. RegisterRunable adds to it, UnregisterRunable removes
        /// from it, and Run looks up handlers in it by key.
        /// </summary>
        static Dictionary<string, CallEvent> dicRunable = new Dictionary<string, CallEvent>();

        public string key = "unknown";
        public float time;
        public int target = -1;
        public string[] cmds;
        public float[] values;
        
        long m_uid;
        public long uid
        {
            get { return m_uid; }
            set { m_uid = value; }
        }      

        /// <summary>
        /// Set from the alg attribute, or to Dec when the key is dash. If neither is given, it
        /// stays at the enum's default.
        /// </summary>
        public Alg alg;
        public List<Stat.UnitAttr> attr;
        /// <summary>
        /// Zero means no scale filter. Otherwise PassFilter rejects units whose absolute x local
        /// scale is below this value.
        /// </summary>
        public float minScale;
        public List<string> typeChar;
        public UnitSys.AniCat ani; 

        CallEvent runable;

        private string getCmdStr
        {
            get
            {
                string result = string.Empty;
                for (int i = 0; i < cmds.Length; ++i)
                {
                    result += " " + cmds[i];
                }
                return result;
            }
        }

        private string getValStr
        {
            get
            {
                string result = string.Empty;
                for (int i = 0; i < values.Length; ++i)
                {
                    result += " " + values[i].ToString();
                }
                return result;
            }
        }

        public EventKey()
        {
            
        }

        /// <summary>
        /// The first pass only sizes the arrays, so the second pass can fill them in any attribute
        /// order. For example, cmd0 and cmd2 give three cmds, and cmds[1] stays null. A missing val
        /// index stays 0.
        /// </summary>
        public EventKey( System.Xml.XmlElement elt )
        {
            int cmdCount = 0;
            int valCount = 0;

            for (int i = 0; i < elt.Attributes.Count; ++i)
            {
                // if the attribute is cmd => cmdCount +1;
                // if the attribute is val => valCount +1;
                string name = elt.Attributes[i].Name;
                // IndexOf returning 0 means the name starts with cmd, and the digits after those
                // three characters are the slot index.
                if (name.IndexOf("cmd") == 0)
                {
                    cmdCount = Mathf.Max(cmdCount,int.Parse(name.Substring(3))+1);
                }
                else if (name.IndexOf("val") == 0)
                {
                    valCount = Mathf.Max(valCount,int.Parse(name.Substring(3))+1);
                }
            }

            cmds = new string[cmdCount];
            values = new float[valCount];

            for (int i = 0; i < elt.Attributes.Count; ++i)
            {
                string name = elt.Attributes[i].Name;
                if (name == "attr")
                {
                    ReadFilter_Attr(elt.Attributes[i].Value);
                    continue;
                }

                if (name == "min_scale")
                {
                    ReadFilter_Scale(elt.Attributes[i].Value);
                    continue;
                }

                if (name == "type")
                {
                    ReadFilter_Type(elt.Attributes[i].Value);
                    continue;
                }

                if (name == "key")
                {
                    key = elt.Attributes[i].Value;
                    // An alg attribute that comes later in attribute order overwrites this Dec.
                    if (key == "dash")
                        alg = Alg.Dec;
                    continue;
                }

                if (name == "time")
                {
                    time = float.Parse(elt.Attributes[i].Value, CultureInfo.InvariantCulture);
                    continue;
                }

                if (name == "alg")
                {
                    string algStr = elt.Attributes[i].Value;
                    if (algStr == "inc")
                    {
                        alg = Alg.Inc;
                        continue;
                    }

                    if (algStr == "dec")
                    {
                        alg = Alg.Dec;
                        continue;
                    }

                    if (algStr == "bnc")
                    {
                        alg = Alg.Bnc;
                        continue;
                    }

                    alg = Alg.Lin;
                    continue;
                }

                // Any attribute not handled above reaches this line. The part of its name after
                // the first three characters must parse as an int, or the parse throws.
                int index = int.Parse(name.Substring(3));

                if (name.IndexOf("cmd") == 0)
                {
                    cmds[index] = elt.Attributes[i].Value;
                    continue;
                }
                if (name.IndexOf("val") == 0)
                {
                    values[index] = float.Parse(elt.Attributes[i].Value, CultureInfo.InvariantCulture);
                    continue;
                }
            }
        }

        public void ReadFilter_Type( string value )
        {
            char[] del = { '/' };
            // Lower-cases the value and then splits it on '/'. For example, Big/Small adds big and
            // small. Repeated calls append to the same list rather than replacing it.
            string[] strAttrs = value.ToLower().Split(del);
            foreach (string str in strAttrs)
            {
                if (typeChar == null) typeChar = new List<string>();
                typeChar.Add(str);
            }
        }

        public void ReadFilter_Scale(string value)
        {
            minScale = float.Parse(value, CultureInfo.InvariantCulture);
        }

        public void ReadFilter_Attr( string value )
        {
            List<Stat.UnitAttr> listAttr = new List<UnitAttr>();
            char[] del = { '/' };
            string[] strAttrs = value.ToLower().Split(del);
            foreach (string str in strAttrs)
            {
                // Checks each name against every UnitAttr from None up to but not including Max,
                // comparing lower-cased text. A name that matches nothing adds nothing.
                for (UnitAttr i =UnitAttr.None;i<UnitAttr.Max;++i)
                {
                    if (i.ToString().ToLower() != str)
                        continue;

                    listAttr.Add(i);
                }
                // attr is replaced only once at least one name has matched. If nothing matches,
                // any earlier attr value is kept.
                if (listAttr.Count > 0)
                    attr = listAttr;
            }

        }

        public void Run(Transform transUnit = null)
        {
            // The result is stored in the runable field. A key that is not registered leaves that
            // field null.
            dicRunable.TryGetValue(key, out runable);

            if (runable == null)
            {
                Debug.LogError("can not found runable '" + key + "'");
                return;
            }

            runable(transUnit, this);

        }


        /// <summary>
        /// A null list lets every unit through, even a null one. Otherwise the unit needs a
        /// UnitBuilder whose attr is in the list.
        /// </summary>
        public static bool PassFilter(Transform unit, List<UnitAttr> listAttr)
        {
            if (listAttr == null) return true;
            if (unit == null) return false;

            return PassFilter(unit.GetComponent<UnitSys.UnitBuilder>(),listAttr);
        }

        public static bool PassFilter(UnitSys.UnitBuilder unit, List<UnitAttr> listAttr)
        {
            if (listAttr == null) return true;
            if (unit == null) return false;

            foreach (UnitAttr a in listAttr)
            {
                if (a == unit.attr) return true;
            }

            return false;
        }

        public bool PassFilter(Transform unit)
        {
            // With no filters set, this returns true at once, so a null unit or a unit without a
            // UnitBuilder still passes.
            if (attr == null & typeChar == null && minScale == 0f) return true;
            if (unit == null) return false;

            return PassFilter(unit.GetComponent<UnitSys.UnitBuilder>());
        }

        /// <summary>
        /// Every filter that is set must pass, while inside the attr and typeChar lists one match
        /// is enough. For example, with attr {fire, ice} and typeChar {"a"}, a unit with ice and
        /// bone_type "a" passes, but one with bone_type "b" fails.
        /// </summary>
        public bool PassFilter(UnitSys.UnitBuilder unit)
        {
            if (attr == null && typeChar == null && minScale == 0f) return true;
            if (unit == null) return false;

            if (attr != null && attr.Count>0)
            {
                bool find=false;
                foreach (UnitAttr a in attr)
                {
                    if (a == unit.attr) find=true;
                }
                if (find==false)
                    return false;
            }

            if (typeChar != null && typeChar.Count > 0)
            {
                bool find = false;
                foreach (string str in typeChar)
                {
                    if (str == unit.bone_type) find = true;
                }
                if (find == false)
                    return false;
            }

            if( minScale > 0.0f )
            {
                // Taking the absolute value makes units mirrored with a negative x scale be
                // compared by size alone.
                if (Mathf.Abs(unit.transform.localScale.x) < minScale)
                    return false;
            }

            return true;
        }

        public static void RegisterRunable(string name, CallEvent runable)
        {

            // An existing name with a handler found nowhere in the table logs an error and keeps
            // the first registration. An existing name with a handler already in the table is
            // ignored without any message.
            if (dicRunable.ContainsKey(name) && !dicRunable.ContainsValue(runable))
            {
                Debug.LogError("Duplicated key used! " + name);
                return;
            }

            if (dicRunable.ContainsKey(name))
                return;
            dicRunable.Add(name, runable);
        }

        public static void UnregisterRunable(string name)
        {
            // Removing a name that is not registered does nothing.
            dicRunable.Remove(name);
        }

    } // class EventKey




}
