// Stand-in plumbing shared by the vendor SDK stand-ins: the signed-in test user setting, and the
// callbacks that native SDKs deliver on a later frame (run here from Update, in the order posted).
using System;
using System.Collections.Generic;
using UnityEngine;

internal class SdkCallbacks : MonoBehaviour
{
	private static SdkCallbacks m_single;
	private static readonly Queue<Action> m_queActions = new Queue<Action>();

	/// <summary>
	/// The environment variable GAME_SDK_USER names the user every sign-in stand-in reports as signed
	/// in; unset or empty means nobody is signed in.
	/// </summary>
	public static string SignedInUser
	{
		get
		{
			string strUser = Environment.GetEnvironmentVariable("GAME_SDK_USER");
			return string.IsNullOrEmpty(strUser) ? null : strUser;
		}
	}

	public static void Post(Action action)
	{
		if (m_single == null)
		{
			GameObject obj = new GameObject("SdkCallbacks");
			DontDestroyOnLoad(obj);
			m_single = obj.AddComponent<SdkCallbacks>();
		}
		m_queActions.Enqueue(action);
	}

	private void Update()
	{
		// Callbacks posted while these run wait for the next frame.
		int nCount = m_queActions.Count;
		while (nCount-- > 0)
			m_queActions.Dequeue()();
	}
}
