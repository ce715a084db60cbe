/*
 * Indexes animation event text assets for every unit class and monster group by lowercased name,
 * and turns them into AniEvent objects on demand. One persistent instance survives scene loads.
 * Start fills the name index over several frames while it reports progress to the loading gauge.
 * GetAniEvents parses each asset once and caches the result, Reload replaces a cached entry, and
 * FlushReloaded hands the last reloaded name to a caller exactly once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ContainerSys
{
    public class EventContainer : MonoBehaviour
    {
        /// <summary>
        /// Shared by all instances, so the first EventContainer to wake keeps itself and every
        /// later one destroys its own GameObject.
        /// </summary>
        static bool created = false;

        string reloaded_name = string.Empty;

        public TextAsset[] tasGuardian;
        public TextAsset[] tasFighter;
        public TextAsset[] tasHunter;
        public TextAsset[] tasMagician;
        public TextAsset[] tasPriest;
        public TextAsset[] tasMonNor;
        public TextAsset[] tasMonSpc;

		Dictionary<string,TextAsset> dicTA =  new Dictionary<string, TextAsset>();
		/// <summary>
		/// Parsed events keyed by lowercased name; GetAniEvents fills it lazily and Reload
		/// overwrites entries.
		/// </summary>
		Dictionary<string,AniEvent> dicEvents =  new Dictionary<string, AniEvent>();

        #region external properties
        private static EventContainer _instance = null;
        #endregion

        #region internal life cycle
		void Awake()
        {
            if (created)
            {
                Destroy(gameObject);
                return;
            }

            created = true;
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Runs as a coroutine and adds one asset group per step. Dictionary.Add throws if two
        /// assets share a name after lowercasing, which ends the coroutine before the gauge reaches
        /// 1.
        /// </summary>
        IEnumerator Start ()
        {
            foreach (TextAsset ta in tasGuardian)
                dicTA.Add(ta.name.ToLower(), ta);
             
            LoadingState.SetGaugeRate(LoadingState.Category.Event, 0.1f);
            // A zero-second wait still resumes no earlier than the next frame, which spreads the
            // indexing across frames.
            yield return new WaitForSeconds(0.0f);

            foreach (TextAsset ta in tasFighter)
                dicTA.Add(ta.name.ToLower(), ta);
             
            LoadingState.SetGaugeRate(LoadingState.Category.Event, 0.2f);
            yield return new WaitForSeconds(0.0f);

            foreach (TextAsset ta in tasHunter)
                dicTA.Add(ta.name.ToLower(), ta);
            
             
            LoadingState.SetGaugeRate(LoadingState.Category.Event, 0.3f);
            yield return new WaitForSeconds(0.0f);

            foreach (TextAsset ta in tasMagician)
                dicTA.Add(ta.name.ToLower(), ta);
             
            LoadingState.SetGaugeRate(LoadingState.Category.Event, 0.4f);
            yield return new WaitForSeconds(0.0f);

            foreach (TextAsset ta in tasPriest)
                dicTA.Add(ta.name.ToLower(), ta);
             
            LoadingState.SetGaugeRate(LoadingState.Category.Event, 0.5f);
            yield return new WaitForSeconds(0.0f);

            foreach (TextAsset ta in tasMonNor)
                dicTA.Add(ta.name.ToLower(), ta);
             
            LoadingState.SetGaugeRate(LoadingState.Category.Event, 0.8f);
            yield return new WaitForSeconds(0.0f);

            foreach (TextAsset ta in tasMonSpc)
                dicTA.Add(ta.name.ToLower(), ta);

            LoadingState.SetGaugeRate(LoadingState.Category.Event, 1f);
        }
        #endregion

        #region external methods
        public bool isExist(string name)
        {
			return dicEvents.ContainsKey(name.ToLower()) || dicTA.ContainsKey(name.ToLower());
        }


        /// <summary>
        /// Checks the parsed cache first, then parses the raw asset text and caches it, so each
        /// name is parsed at most once until Reload.
        /// </summary>
        public AniEvent GetAniEvents(string name)
        {
			name = name.ToLower();
			AniEvent ev;

			if (dicEvents.TryGetValue(name, out ev)) return ev;

			TextAsset ta;


			if (!dicTA.TryGetValue(name, out ta))
			{
				Debug.LogError("can not found TextAsset '" + name + "'");
				// For a missing asset, returns ev as the failed TryGetValue left it (the default
				// for AniEvent) and caches nothing.
				return ev;
			}

			ev = new AniEvent(ta.text);
			dicEvents.Add(name, ev);
			return ev;
        }

        /// <summary>
        /// Rebuilds the AniEvent from the indexed asset text, replaces any cached one and records
        /// the name for FlushReloaded; a name not in dicTA changes nothing.
        /// </summary>
        public void Reload(string name)
        {
			TextAsset ta;


			if (!dicTA.TryGetValue(name, out ta)) return;

			dicEvents.Remove(name);
			dicEvents.Add(name, new AniEvent(ta.text));

            reloaded_name = name;
            Debug.Log("Succeeded reload event '" + name + "'");
        }

        /// <summary>
        /// Returns the last reloaded name and clears it, so a repeat call returns an empty string.
        /// </summary>
        public string FlushReloaded()
        {
            if (reloaded_name == string.Empty) return string.Empty;
            string result = reloaded_name;
            reloaded_name = string.Empty;
            return result;
        }

        #endregion

        public static EventContainer single
        {
            get
            {
                if (_instance == null)
                {
                    // Found once by scene search and cached; if none exists, it logs an error and
                    // returns null on each call until one appears.
                    _instance = FindObjectOfType(typeof (EventContainer)) as EventContainer;
                    if (_instance == null)
                    {
                        Debug.LogError("Can not found object 'EventContainer'");
                        return null;
                    }
                }

                return _instance;

            }
        }

    } // class EventContainer: MonoBehaviour

}
