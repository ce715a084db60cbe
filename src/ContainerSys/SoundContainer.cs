using System.Collections.Generic;
using UnityEngine;

namespace ContainerSys
{
	/// <summary>
	/// Sound effects by name, looked up without regard to case. There is no audio device here, so
	/// Play writes the sound it plays to the log.
	/// </summary>
	public class SoundContainer : MonoBehaviour
	{
		private static bool created = false;
		private static SoundContainer _instance = null;

		public AudioClip[] clips = new AudioClip[0];
		private Dictionary<string, AudioClip> dicClip = new Dictionary<string, AudioClip>();

		private void Awake()
		{
			if (created)
			{
				Destroy(this.gameObject);
				return;
			}
			created = true;
			_instance = this;
			DontDestroyOnLoad(this.gameObject);

			foreach (AudioClip clip in clips)
			{
				if (clip != null)
					dicClip[clip.name.ToLower()] = clip;
			}
		}

		public static bool is_exist
		{
			get
			{
				if (_instance == null)
					_instance = FindObjectOfType(typeof(SoundContainer)) as SoundContainer;

				return _instance != null;
			}
		}

		public static SoundContainer single
		{
			get
			{
				if (!is_exist)
				{
					Debug.LogError("Can not found object 'SoundContainer'");
					return null;
				}

				return _instance;
			}
		}

		public AudioClip Get(string name)
		{
			AudioClip clip;
			dicClip.TryGetValue(name.ToLower(), out clip);
			return clip;
		}

		public void Play(string name)
		{
			Play(name, 1f);
		}

		// fVolume scales the clip's volume (above 1 is louder).
		public void Play(string name, float fVolume)
		{
			if (!Any.options[(int)Any.OptName.Sound].on)
				return;

			Debug.Log("[Sound] " + name + (fVolume != 1f ? " x" + fVolume : "") + " (no audio device)");
		}
	}
}
