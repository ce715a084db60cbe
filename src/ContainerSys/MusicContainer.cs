using UnityEngine;

namespace ContainerSys
{
	/// <summary>
	/// Background music: one track at a time, by MusicName. There is no audio device here, so the
	/// track changes are written to the log; the play position runs on real time.
	/// </summary>
	public class MusicContainer : MonoBehaviour
	{
		public enum MusicName
		{
			Lobby,
			Serious,
			Shop,
			Appear,
		}

		private static bool created = false;
		private static MusicContainer _instance = null;

		private MusicName m_eNow = MusicName.Lobby;
		private bool m_bPlaying = false;
		private float m_timeStart = 0f;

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
		}

		public static MusicContainer single
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType(typeof(MusicContainer)) as MusicContainer;
					if (_instance == null)
					{
						Debug.LogError("Can not found object 'MusicContainer'");
						return null;
					}
				}

				return _instance;
			}
		}

		// The track already playing goes on; with the music option off the track is only remembered.
		public void Play(MusicName eName)
		{
			if (m_bPlaying && m_eNow == eName)
				return;

			m_eNow = eName;
			if (!Any.options[(int)Any.OptName.Music].on)
				return;

			m_bPlaying = true;
			m_timeStart = Time.realtimeSinceStartup;
			Debug.Log("[Music] " + eName + " (no audio device)");
		}

		public MusicName GetNow()
		{
			return m_eNow;
		}

		// Seconds since the current track started; 0 when stopped.
		public float GetPos()
		{
			return m_bPlaying ? Time.realtimeSinceStartup - m_timeStart : 0f;
		}

		public void Stop()
		{
			if (!m_bPlaying)
				return;

			m_bPlaying = false;
			Debug.Log("[Music] stop");
		}

		// Plays the last track again (music switched back on).
		public void Recover()
		{
			Play(m_eNow);
		}
	}
}
