// Stand-in for the Adjust SDK (com.adjust.sdk) (no Unity runs here): events are recorded in Adjust.TrackedEvents and logged; nothing is sent.
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk
{
	public class AdjustEvent
	{
		internal string eventToken;
		internal double? revenue;
		internal string currency;
		internal string transactionId;
		internal List<string> callbackList;
		internal List<string> partnerList;
		public AdjustEvent(string eventToken) { this.eventToken = eventToken; }
		public string EventToken { get { return eventToken; } }
		public double? Revenue { get { return revenue; } }
		public string Currency { get { return currency; } }
		public List<string> CallbackParameters { get { return callbackList ?? new List<string>(); } }
		public List<string> PartnerParameters { get { return partnerList ?? new List<string>(); } }
		public void setRevenue(double amount, string currency) { revenue = amount; this.currency = currency; }
		public void addCallbackParameter(string key, string value) { if (callbackList == null) callbackList = new List<string>(); callbackList.Add(key); callbackList.Add(value); }
		public void addPartnerParameter(string key, string value) { if (partnerList == null) partnerList = new List<string>(); partnerList.Add(key); partnerList.Add(value); }
		public void setTransactionId(string transactionId) { this.transactionId = transactionId; }
	}

	public enum AdjustEnvironment { Sandbox, Production }
	public enum AdjustLogLevel { Verbose = 1, Debug, Info, Warn, Error, Assert, Suppress }

	public class AdjustConfig
	{
		public AdjustConfig(string appToken, AdjustEnvironment environment) { }
		public AdjustConfig(string appToken, AdjustEnvironment environment, bool allowSuppressLogLevel) { }
		public void setLogLevel(AdjustLogLevel logLevel) { }
	}

	public class Adjust : MonoBehaviour
	{
		public static readonly List<AdjustEvent> TrackedEvents = new List<AdjustEvent>();
		public bool startManually = true;
		public string appToken;
		public static void start(AdjustConfig adjustConfig) { }
		/// <summary>
		/// Here the event is only stored in TrackedEvents and logged, while the Adjust SDK sends it
		/// to its servers.
		/// </summary>
		public static void trackEvent(AdjustEvent adjustEvent) {
			if (adjustEvent == null) return;
			TrackedEvents.Add(adjustEvent);
			Debug.Log("[adjust] trackEvent " + adjustEvent.eventToken);
		}
		public static void setEnabled(bool enabled) { }
		/// <summary>
		/// Always true here, whatever setEnabled was given; in the SDK it reports the real enabled
		/// state.
		/// </summary>
		public static bool isEnabled() { return true; }
		public static void setOfflineMode(bool enabled) { }
		public static string getAdid() { return "standin-adid"; }
		public static void onPause() { }
		public static void onResume() { }
	}
}
