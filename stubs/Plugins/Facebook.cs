// Stand-in for the Facebook Unity SDK (FB, FBResult, FacebookDelegate, Facebook.HttpMethod): sign-in
// answers with the test user of GAME_SDK_USER or "not signed in"; the Graph API has no data here, so
// friends and likes come back empty and other objects as errors; app events are logged.
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public delegate void InitDelegate();

public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
	public FBResult(string text, string error)
	{
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
}

public static class FB
{
	private static string[] m_arrScope = new string[0];

	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; } = string.Empty;

	public static void Init(InitDelegate onInitComplete)
	{
		IsInitialized = true;
		SdkCallbacks.Post(() => onInitComplete());
	}

	public static void Login(string scope, FacebookDelegate callback)
	{
		SdkCallbacks.Post(() =>
		{
			string strUser = SdkCallbacks.SignedInUser;
			if (strUser == null)
			{
				callback(new FBResult(string.Empty, "not signed in"));
				return;
			}

			IsLoggedIn = true;
			UserId = strUser;
			m_arrScope = scope.Replace(" ", string.Empty).Split(',');
			JsonData json = new JsonData();
			json["is_logged_in"] = true;
			json["user_id"] = strUser;
			callback(new FBResult(json.ToJson(), null));
		});
	}

	public static void Logout()
	{
		IsLoggedIn = false;
		UserId = string.Empty;
	}

	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData = null)
	{
		Debug.Log("FB.API " + method + " " + query);
		// The method and formData are ignored, and every call is answered locally by GraphAnswer.
		// The Facebook SDK sends the request to the Graph API.
		SdkCallbacks.Post(() => callback(GraphAnswer(query)));
	}

	private static FBResult GraphAnswer(string query)
	{
		if (IsLoggedIn == false)
			return new FBResult(string.Empty, "not signed in");

		string strPath = query.Split('?')[0].TrimEnd('/');
		JsonData json = new JsonData();
		JsonData data = new JsonData();
		data.SetJsonType(JsonType.Array);
		json["data"] = data;

		if (strPath == "/me/friends" || strPath.StartsWith("/me/likes"))
			return new FBResult(json.ToJson(), null);

		if (strPath == "/me/permissions")
		{
			foreach (string strPerm in m_arrScope)
			{
				JsonData perm = new JsonData();
				perm["permission"] = strPerm;
				perm["status"] = "granted";
				data.Add(perm);
			}
			return new FBResult(json.ToJson(), null);
		}

		return new FBResult(string.Empty, "no Graph data for " + strPath);
	}

	public static class AppEvents
	{
		public static void LogEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			string strParams = string.Empty;
			if (parameters != null)
			{
				foreach (KeyValuePair<string, object> pair in parameters)
					strParams += " " + pair.Key + "=" + pair.Value;
			}
			Debug.Log("FB.AppEvents " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value : string.Empty) + strParams);
		}
	}

	public static class AppEventName
	{
		public const string CompletedTutorial = "fb_mobile_tutorial_completion";
		public const string Purchased = "fb_mobile_purchase";
	}
}

namespace Facebook
{
	public enum HttpMethod
	{
		GET,
	}
}
