/*
 * Connects the game to OneSignal push notifications: Start initializes it with the app id and
 * Google project number and turns on vibration, sound, display while the app is in the foreground,
 * and in-app alerts. GetInstanceID asks for the device's ids and keeps the user id, which
 * TestPostNotif then targets with a test message scheduled 30 seconds ahead.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SellaVan
{
	public class PushNotifController : MonoBehaviour 
	{
		public string OneSignalId;
        public string GoogleProjectNumber;
		private string _usrID;
	    
		private void Start () 
		{
			OneSignal.Init(OneSignalId, GoogleProjectNumber, HandleNotification, true);

			OneSignal.EnableVibrate(true);
			OneSignal.EnableSound(true);
			OneSignal.EnableNotificationsWhenActive(true);
			OneSignal.EnableInAppAlertNotification(true);
		}

		private static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
		{
			
		}
		
		public void GetInstanceID()
		{
			OneSignal.GetIdsAvailable(IdsAvailable);
		}
		
		private void IdsAvailable (string userID, string pushToken)
		{
			_usrID = userID;
		}
		
		public void SendTagVIP (bool value)
		{
			OneSignal.SendTag ("is_test", value.ToString ());
		}
		
		public void TestPostNotif ()
		{
			var notification = new Dictionary<string, object>();
			notification ["contents"] = new Dictionary<string, string>() {{"en", "Test Message"}};
			
			// Uses _usrID as set by IdsAvailable, which stays null until GetInstanceID has been
			// called and answered.
			notification["include_player_ids"] = new List<string>() { _usrID };
			notification["send_after"] = System.DateTime.Now.ToUniversalTime().AddSeconds(30).ToString("U");
			OneSignal.PostNotification(notification, SuccessPost, FailedPost);
		}
		
		private void SuccessPost (Dictionary<string, object> additionalData)
		{
			
		}
		
		private void FailedPost (Dictionary<string, object> additionalData)
		{
			
		}
	}
}
