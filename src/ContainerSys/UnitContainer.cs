/*
 * Holds prefab references for units, monsters and other resources in one object that survives
 * scene loads, and looks them up by name regardless of case. Awake fills a dictionary keyed by
 * each prefab's lowercased name, isExist and GetUnitRes lowercase the query the same way, and
 * single finds the object on first use and caches it.
 */
using UnityEngine;
using System.Collections.Generic;
using Resource;

using static Stat;

using ContainerSys;

using UObject = UnityEngine.Object;

namespace ContainerSys
{
    public class UnitContainer : MonoBehaviour
    {
		public GameObject[] resources;
        public GameObject[] guardian;
        public GameObject[] fighter;
        public GameObject[] hunter;
        public GameObject[] magician;
        public GameObject[] priest;
        public GameObject[] monster;

        private Dictionary<string, GameObject> dicRes = new Dictionary<string, GameObject>();

        private static bool created = false;

        private void Awake()
        {
            // A static flag keeps only the first instance, so any later copy destroys itself
            // before building a dictionary.
            if (created)
            {
                DestroyObject(gameObject);
                return;
            }
            created = true;

            DontDestroyOnLoad(gameObject);

            // Names must be unique across all arrays ignoring case, because Dictionary.Add throws
            // on a repeated key. Unlike resources, these class arrays are not checked for null
            // entries.
            foreach (GameObject go in guardian)
                dicRes.Add(go.name.ToLower(), go);
            foreach (GameObject go in fighter)
                dicRes.Add(go.name.ToLower(), go);
            foreach (GameObject go in hunter)
                dicRes.Add(go.name.ToLower(), go);
            foreach (GameObject go in magician)
                dicRes.Add(go.name.ToLower(), go);
            foreach (GameObject go in priest)
                dicRes.Add(go.name.ToLower(), go);
            foreach (GameObject go in monster)
                dicRes.Add(go.name.ToLower(), go);

			foreach(GameObject go in resources)
			{
				if(go == null)
					continue;

				dicRes.Add(go.name.ToLower(), go);
			}
        }

		public bool isExist(string name)
		{
			return dicRes.ContainsKey (name.ToLower());
		}

        public GameObject GetUnitRes(string name)
        {
            GameObject go = null;
            // A name that is not present leaves go null, so callers get null rather than an
            // exception.
            dicRes.TryGetValue(name.ToLower(), out go);
            return go;
        }

        private static UnitContainer _instance = null;
        public static UnitContainer single
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(UnitContainer)) as UnitContainer;
                    if (_instance == null)
                    {
                        // When no instance exists in the loaded scenes, this logs and returns
                        // null, and the next call searches again.
                        Debug.LogError("Can not found object 'UnitContainer'");
                        return null;
                    }
                }
                return _instance;
            }
        }
    }
}
