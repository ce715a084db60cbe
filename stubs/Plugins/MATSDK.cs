// Stand-in for the MAT (Mobile App Tracking) SDK, namespace MATSDK: MATBinding and MATEvent log what
// they would track. MATItem is the SDK's own file src/MATSDK/MATItem.cs, compiled here.
using UnityEngine;

namespace MATSDK
{
	public class MATEvent
	{
		public string name;
		public double? revenue;
		public string currencyCode;
		public string advertiserRefId;
		public MATItem[] eventItems;

		public MATEvent(string name)
		{
			this.name = name;
		}
	}

	public static class MATBinding
	{
		/// <summary>
		/// The item of the latest store purchase: the billing code fills it, the purchase event reports it.
		/// </summary>
		public static MATItem m_cLastMATItem;

		public static void Init(string advertiserId, string conversionKey)
		{
			Debug.Log("MAT init");
		}

		public static void SetPackageName(string packageName)
		{
			Debug.Log("MAT package " + packageName);
		}

		public static void SetDelegate(bool enable)
		{
			Debug.Log("MAT delegate " + enable);
		}

		public static void MeasureSession()
		{
			Debug.Log("MAT measure session");
		}

		public static void MeasureEvent(string eventName)
		{
			Debug.Log("MAT event " + eventName);
		}

		public static void MeasureEvent(MATEvent tuneEvent)
		{
			Debug.Log("MAT event " + tuneEvent.name + " revenue " + tuneEvent.revenue + " " + tuneEvent.currencyCode
				+ " items " + (tuneEvent.eventItems == null ? 0 : tuneEvent.eventItems.Length));
		}

		public static void SetUserId(string userId)
		{
			Debug.Log("MAT user id " + userId);
		}

		public static void SetUserName(string userName)
		{
			Debug.Log("MAT user name " + userName);
		}

		public static void SetUserEmail(string userEmail)
		{
			Debug.Log("MAT user email " + userEmail);
		}

		public static void SetGoogleUserId(string googleUserId)
		{
			Debug.Log("MAT google user id " + googleUserId);
		}

		public static void SetFacebookUserId(string facebookUserId)
		{
			Debug.Log("MAT facebook user id " + facebookUserId);
		}
	}
}
