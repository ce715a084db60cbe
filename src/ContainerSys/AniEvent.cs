/*
 * Builds one animation's event timeline from an XML string, then plays it back frame by frame. The
 * constructor reads Target, Key and Option child elements into target cells, event keys and
 * targeting settings. It then derives summary times: per-target hit windows, an overall hit start
 * and end, and dash and back-dash spans, using -1 as "not set". Hit and buff keys, including those
 * pulled from effect templates named by make_eff keys, pass through _check_hit_in_key, which also
 * records buff ids and minimum scales per target. Update later fires the stored keys in list order
 * as elapsed time passes them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

namespace ContainerSys
{
    public class AniEvent
    {
        /// <summary>
        /// All time fields start at -1, the marker the constructor tests for "not yet set", and
        /// they stay -1 when no matching key exists.
        /// </summary>
        public float timeDashStart = -1.0f;
        public float timeDashEnd = -1.0f;
        public float timeBackStart = -1.0f;
        public float timeBackEnd = -1.0f;
        public float timeHitStart = -1.0f;
        public float timeHitEnd = -1.0f;
        /// <summary>
        /// One slot per entry in listTarget, allocated after parsing; each slot holds the earliest
        /// and latest hit or buff time aimed at that target, or -1.
        /// </summary>
        public float[] timesHitStart;
        public float[] timesHitEnd;

        /// <summary>
        /// Two-element pairs with x at index 0 and z at index 1, overwritten by the target_min_*
        /// and target_limit_* Option attributes.
        /// </summary>
        public int[] tarMin = new int[2] { 0, 0 };          // add for auto targeting
        public int[] tarLimit = new int[2] { -2, 2 };       // add for auto targeting
        public bool opponent = true;
        public bool manualTargeting = false;        // 이게 true면 hit, buff를 건 칸이라고 해도 미리 타겟을 찾지 않고 타겟팅 과정을 기다린다.
        public Stat.AutoTargeting auto_target = Stat.AutoTargeting.Simple; // add for auto targeting
        public Stat.TargetFilter target_filter = Stat.TargetFilter.All; // add for auto targeting
        public bool perUnit = false;                // 근거리 공격 가능, X-1,2,3를 모두 때림.
        public bool line3Target = false;
        /// <summary>
        /// Each entry is an {x, z} pair from a Target element, kept in document order; that order
        /// is the target index used by hit keys, timesHitStart and dicTargetByScale.
        /// </summary>
        public List<int[]> listTarget = new List<int[]>();
        public List<EventSys.EventKey> listEvent = new List<EventSys.EventKey>();
        /// <summary>
        /// Holds the listTarget indexes of Target elements that carry a not_use attribute; the
        /// attribute's value is never read.
        /// </summary>
        public List<int> listTargetNotUsed = new List<int>();
        public Dictionary<int, float> dicTargetByScale = new Dictionary<int, float>();   //[target idx][min scale]

        public string idBuffTarget = string.Empty;  // 버프가 적한테 걸리면 여기에 채운다.
        public string idBuffMe = string.Empty;      // 버프 자신한테 걸리면 여기에 채운다.

        static Dictionary<string, int> em = null;

        public AniEvent(string xml)
        {
            XmlDocument doc = new XmlDocument();
            // Stops the parser from resolving external resources such as DTDs while it loads the
            // string.
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            XmlElement root = doc.DocumentElement;
            XmlNodeList nodes = root.ChildNodes;
            foreach (XmlNode n in nodes)
            {
                // Comments, whitespace and text nodes are skipped, so only elements are
                // dispatched.
                if (n.GetType() != typeof(XmlElement))
                {
                    continue;
                }
                XmlElement child = (XmlElement)n;
                string name = child.Name;
                // Names are matched by prefix, so a name such as Target1 also counts as a Target
                // element. A missing x or z defaults to 0, and a non-numeric value makes int.Parse
                // throw out of the constructor.
                if (name.IndexOf("Target") == 0)
                {
                    int[] target = new int[2];
                    target[0] = (child.HasAttribute("x") == true) ? int.Parse(child.GetAttribute("x")) : 0;
                    target[1] = (child.HasAttribute("z") == true) ? int.Parse(child.GetAttribute("z")) : 0;
                    if (child.HasAttribute("not_use") == true)
                    {
                        // Recorded before the Add, so the stored value is the index this target is
                        // about to receive.
                        this.listTargetNotUsed.Add(this.listTarget.Count);
                    }
                    this.listTarget.Add(target);
                }
                else if (name.IndexOf("Key") == 0)
                {
                    this.listEvent.Add(new EventSys.EventKey(child));
                }
                else if (name.IndexOf("Option") == 0)
                {
                    if (child.HasAttribute("opp") == true)
                    {
                        this.opponent = bool.Parse(child.GetAttribute("opp"));
                    }
                    if (child.HasAttribute("per_unit") == true)
                    {
                        this.perUnit = bool.Parse(child.GetAttribute("per_unit"));
                    }
                    if (child.HasAttribute("manual"))
                    {
                        this.manualTargeting = bool.Parse(child.GetAttribute("manual"));
                    }
                    if (child.HasAttribute("auto_targeting"))
                    {
                        string strAutoTargeting = child.GetAttribute("auto_targeting").ToLower();
                        // Compares case-insensitively against each enum name from Simple up to
                        // Max; an unmatched string silently keeps the default Simple. The loop
                        // relies on Max being reached by incrementing.
                        for (Stat.AutoTargeting i = Stat.AutoTargeting.Simple; i != Stat.AutoTargeting.Max; ++i)
                        {
                            if (i.ToString().ToLower() == strAutoTargeting)
                            {
                                this.auto_target = i;
                                break;
                            }
                        }
                    }
                    if (child.HasAttribute("target_min_x"))
                    {
                        this.tarMin[0] = int.Parse(child.GetAttribute("target_min_x"));
                    }
                    if (child.HasAttribute("target_min_z"))
                    {
                        this.tarMin[1] = int.Parse(child.GetAttribute("target_min_z"));
                    }
                    if (child.HasAttribute("target_limit_x"))
                    {
                        this.tarLimit[0] = int.Parse(child.GetAttribute("target_limit_x"));
                    }
                    if (child.HasAttribute("target_limit_z"))
                    {
                        this.tarLimit[1] = int.Parse(child.GetAttribute("target_limit_z"));
                    }
                    if (child.HasAttribute("target_filter"))
                    {
                        string strTargetFilter = child.GetAttribute("target_filter").ToLower();
                        // Unlike auto_targeting, an unknown filter name is logged, and the default
                        // All is kept.
                        bool is_found = false;
                        for (Stat.TargetFilter i = Stat.TargetFilter.All; i != Stat.TargetFilter.Max; ++i)
                        {
                            if (i.ToString().ToLower() == strTargetFilter)
                            {
                                this.target_filter = i;
                                is_found = true;
                                break;
                            }
                        }

                        if (!is_found)
                        {
                            Debug.LogError("Unknown filtering '" + strTargetFilter + "'");
                        }
                    }
                }
                else
                {
                    UnityEngine.Debug.LogError("Unknown event '" + name + "'");
                }
            }

        #region Targeting
            // A FeedBack skill is expected to aim at its own side, so opp=true is only reported,
            // not changed.
            if (this.auto_target == Stat.AutoTargeting.FeedBack)
            {
                if (this.opponent)
                {
                    Debug.LogError("Feed Back Skill is targeting to oppoenet!");
                }
            }
            else if (this.auto_target == Stat.AutoTargeting.Center
                && this.listTarget.Count > 0)
            {
                // For Center targeting, line3Target is set when no target cell has an x of 0 or 1.
                // For example, targets with x 2 and 3 give true, while any target with x 1 leaves
                // it false.
                bool center_block_in_range = false;
                foreach (int[] target in this.listTarget)
                {
                    if (target[0] == 1 || target[0] == 0)
                    {
                        center_block_in_range = true;
                        break;
                    }
                }
                if (center_block_in_range == false)
                    this.line3Target = true;
            }
            // The arrays must exist before the key loop because _check_hit_in_key writes into
            // them. With no Target elements they are empty, and every hit check logs an error and
            // returns.
            this.timesHitStart = new float[this.listTarget.Count];
            this.timesHitEnd = new float[this.listTarget.Count];
            for (int i = 0; i < this.listTarget.Count; ++i)
            {
                this.timesHitStart[i] = -1.0f;
                this.timesHitEnd[i] = -1.0f;
            }
            foreach (EventSys.EventKey key in this.listEvent)
            {
                switch (key.key)
                {
                case "make_eff":
                    // A second command of by_attr_0 selects the template whose name has r
                    // appended, so a name X becomes Xr.
                    string effName = key.cmds[0];
                    if (key.cmds.Length > 1 && key.cmds[1] == "by_attr_0" )
                    {
                        effName += "r";
                    }
                    EffectSys.EffTemplate effTemplate = EffectSys.EffManager.single.GetTemplate(effName);
                    if (effTemplate == null)
                    {
                        Debug.LogError("Can't found effect '" + effName + "'");
                    }
                    else
                    {
                        // The make_eff key's first value, when present, overrides the target of
                        // every hit key inside the effect. Its time is passed as an offset,
                        // shifting effect hit times onto this animation's timeline.
                        int target = (key.values.Length > 0) ? (int)key.values[0] : -1;
                        List<EventSys.EventKey> listHitKey;
                        effTemplate.GetHitBuffKeyList(out listHitKey);
                        foreach (EventSys.EventKey e in listHitKey)
                        {
                            this._check_hit_in_key(e, key.time, target);
                            e.target = -1;
                        }
                    }
                    break;
                case "hit_target":
                case "buff_target":
                    this._check_hit_in_key(key, 0.0f, -1);
                    break;
                // Keys whose first command is back track the back-dash span, and all others track
                // the forward dash. Start is the earliest key time, and end is the latest time
                // plus the duration in values[0]. For example, keys at 0.2 lasting 0.3 and at 0.1
                // lasting 0.1 give start 0.1 and end 0.5.
                case "dash":
                    if (key.cmds[0] != "back")
                    {
                        if (this.timeDashStart == -1.0f || key.time < this.timeDashStart)
                        {
                            this.timeDashStart = key.time;
                        }
                        if (key.time + key.values[0] > this.timeDashEnd)
                        {
                            this.timeDashEnd = key.time + key.values[0];
                        }
                    }
                    else
                    {
                        if (this.timeBackStart == -1.0f || key.time < this.timeBackStart)
                        {
                            this.timeBackStart = key.time;
                        }
                        if (key.time + key.values[0] > this.timeBackEnd)
                        {
                            this.timeBackEnd = key.time + key.values[0];
                        }
                    }
                    break;
                default:
                    break;
                }
            }
            // Both per-target arrays fold into one overall window: timeHitStart becomes the
            // smallest set time and timeHitEnd the largest. For example, target 0 at 0.4..0.6 and
            // target 1 at 0.3..0.3 give 0.3 and 0.6.
            foreach (float start in this.timesHitStart)
            {
                if (start == -1.0f)
                {
                    continue;
                }
                this.timeHitStart = (this.timeHitStart == -1.0f) ? start : Mathf.Min(this.timeHitStart, start);
                this.timeHitEnd = (this.timeHitEnd == -1.0f) ? start : Mathf.Max(this.timeHitEnd, start);
            }
            foreach (float end in this.timesHitEnd)
            {
                if (end == -1.0f)
                {
                    continue;
                }
                this.timeHitStart = (this.timeHitStart == -1.0f) ? end : Mathf.Min(this.timeHitStart, end);
                this.timeHitEnd = (this.timeHitEnd == -1.0f) ? end : Mathf.Max(this.timeHitEnd, end);
            }
        #endregion 
        }

        /// <summary>
        /// Merges one hit or buff key into the per-target times. An explicit target above -1
        /// overrides the key's own values[0]. A negative target counts as target 0 for timing, and
        /// a target past the end of listTarget is warned about and dropped.
        /// </summary>
        void _check_hit_in_key(EventSys.EventKey key, float timeOffset, int target)
        {
            int t = (target > -1) ? target : (int)key.values[0];

            if (t > -1 && key.minScale > 0.0f)
            {
                // The first key with a positive minScale for a target sets the value, and later
                // keys for the same target are ignored.
                if (!dicTargetByScale.ContainsKey(t))
                {
                    dicTargetByScale.Add(t, key.minScale);
                }
            }

            if (this.timesHitStart.Length == 0)
            {
                Debug.LogError("can not found time hit start");
                return;
            }

            // The buff id is stored before the range checks below, so it is kept even when the
            // timing is dropped. A values[0] of -2, or FeedBack mode, sends the id to idBuffMe,
            // and each later buff key overwrites the previous id.
            if (key.key == "buff_target")
            {
                if (key.values[0] == -2.0f || this.auto_target == Stat.AutoTargeting.FeedBack)
                {
                    this.idBuffMe = key.cmds[0];
                }
                else
                {
                    this.idBuffTarget = key.cmds[0];
                }
            }

            if (t < 0) t = 0;
            if (t >= this.timesHitStart.Length)
            {
                Debug.LogWarning("Use out of target range");
                return;
            }
            // timeOffset is 0 for keys on this timeline and the make_eff key time for keys from an
            // effect. For example, an effect made at 0.5 with a hit at 0.2 gives 0.7.
            float timeStart = key.time + timeOffset;
            if (timesHitStart[t] == -1.0f || timeStart < timesHitStart[t])
            {
                timesHitStart[t] = timeStart;
            }
            // timesHitEnd starts at -1, so any non-negative time replaces it, and it ends as the
            // latest time for the target.
            if (timeStart > timesHitEnd[t])
            {
                timesHitEnd[t] = timeStart;
            }
        }

        /// <summary>
        /// Fires every key whose time elapsed has reached, starting after idxLast, and writes back
        /// the last fired index for the caller to pass in next frame; start with -1. It stops at
        /// the first key still in the future, so keys must be sorted by time. For example, times
        /// 0.0, 0.3 and 0.5 with idxLast -1 and elapsed 0.4 run keys 0 and 1 and leave idxLast at
        /// 1.
        /// </summary>
        public void Update(ref int idxLast, float elapsed, Transform transUnit, UnitSys.AniCat catAni)
        {
            int idxNext = idxLast + 1;
            if (idxNext > this.listEvent.Count - 1)
            {
                return;
            }
            while (elapsed >= listEvent[idxNext].time)
            {
                idxLast = idxNext;
                // Run receives only the transform, so the animation category travels on the key
                // itself.
                this.listEvent[idxNext].ani = catAni;
                this.listEvent[idxNext].Run(transUnit);
                ++idxNext;
                if (idxNext > this.listEvent.Count - 1)
                {
                    break;
                }
            }
        }
    }
};
