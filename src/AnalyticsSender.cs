/*
 * Reports three kinds of gameplay events to Unity Analytics, GameAnalytics and, when an instance
 * exists, Google Analytics: power-up use, category completion, and the order in which categories
 * are first played. Each static method records the same event several ways. It sends one Unity
 * custom event with a parameter dictionary, then a set of GameAnalytics design events whose
 * colon-separated names nest from general to specific, then Google Analytics hits.
 * SendCompletionData and SendPlaySequence read the SaveLoadHangman completed-category status to
 * decide whether to report at all. SendPlaySequence also advances a counter persisted in
 * ObscuredPrefs.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;
using GameAnalyticsSDK;
using CodeStage.AntiCheat.ObscuredTypes;

public class AnalyticsSender : MonoBehaviour {

	public static void SendPowerUpData(int powerUpType, string categoryName, int questionIndex)
	{
		// The reported question number is one more than the index passed in, so an index of 0 is
		// logged as question 1.
		questionIndex ++;
		string powerUpName = "";
		// Only 0 and 1 get their own names; every other value, including negatives, falls through
		// to "Get Answer".
		if(powerUpType == 0)
		{
			powerUpName = "Remove Wrong Answer";
		} 
		else if(powerUpType == 1)
		{
			powerUpName = "Fift Fifty";
		} 
		else
		{
			powerUpName = "Get Answer";
		}
		Queue<string> myQueue = new Queue<string>();
		Debug.Log("Power up " + powerUpName + " used in " + categoryName + ", question: " + questionIndex);

		string eventName = "PowerUpUsage";
		Dictionary<string, object> eventData = new Dictionary<string, object>();
		// The keys embed the power-up and category names, so each combination becomes a separate
		// parameter, and question numbers are sent as strings.
		eventData.Add("PowerUpType", powerUpName);
		eventData.Add("PowerUpType_" + powerUpName + ":Category", categoryName);
		eventData.Add("PowerUpType_" + powerUpName + ":Category_" + categoryName + ":Question", string.Empty + questionIndex);
		eventData.Add("Category", categoryName);
		eventData.Add("Category_" + categoryName + ":PowerUpType", powerUpName);
		eventData.Add("Category_" + categoryName + ":PowerUpType_" + powerUpName + ":Question", string.Empty + questionIndex);

		Analytics.CustomEvent (eventName, eventData);

		// Each design event counts one hit, and the names form a hierarchy: power-up "Get Answer"
		// used in category "Animals" at question 3 yields PowerUpUsage:PowerUpType_Get
		// Answer:Category_Animals:Question_3.
		GameAnalytics.NewDesignEvent ("PowerUpUsage", 1f);
		GameAnalytics.NewDesignEvent ("PowerUpUsage:PowerUpType_" + powerUpName, 1f);
		GameAnalytics.NewDesignEvent ("PowerUpUsage:PowerUpType_" + powerUpName + ":Category_" + categoryName, 1f);
		GameAnalytics.NewDesignEvent ("PowerUpUsage:PowerUpType_" + powerUpName + ":Category_" + categoryName + ":Question_" + questionIndex, 1f);
		GameAnalytics.NewDesignEvent ("PowerUpUsage:Category_" + categoryName, 1f);
		GameAnalytics.NewDesignEvent ("PowerUpUsage:Category_" + categoryName + ":PowerUpType_" + powerUpName, 1f);
		GameAnalytics.NewDesignEvent ("PowerUpUsage:Category_" + categoryName + ":PowerUpType_" + powerUpName + ":Question_" + questionIndex, 1f);

		// Google Analytics hits are skipped when no GoogleAnalyticsV4 instance exists; the two
		// hits record the same use, one grouped by power-up and one by category.
		if(GoogleAnalyticsV4.instance != null)
		{
			GoogleAnalyticsV4.instance.LogEvent(new EventHitBuilder()
			                                    .SetEventCategory("PowerUp_"+powerUpName)
			                                    .SetEventAction("UsedOn_"+categoryName)
			                                    .SetEventLabel("Question_"+questionIndex)
			                                    .SetEventValue(1));
			GoogleAnalyticsV4.instance.LogEvent(new EventHitBuilder()
			                                    .SetEventCategory("Category_"+categoryName)
			                                    .SetEventAction("UsesPowerUp_"+powerUpName)
			                                    .SetEventLabel("Question_"+questionIndex)
			                                    .SetEventValue(1));
		}
	}

	public static void SendCompletionData(string categoryName, int categoryIndex)
	{
		// Reports only while the category's stored status is below 2; once the status is 2 or
		// more, the call sends nothing.
		if(SaveLoadHangman.GetCompletedCategoryStatus(categoryIndex) < 2)
		{
			Debug.Log("Category Completed: " + categoryName);

			string eventName = "CompletionData";
			Dictionary<string, object> eventData = new Dictionary<string, object>();
			eventData.Add("CategoryName", categoryName);
			Analytics.CustomEvent (eventName, eventData);

			GameAnalytics.NewDesignEvent ("CompletionData", 1f);
			GameAnalytics.NewDesignEvent ("CompletionData:Category_" + categoryName, 1f);

			if(GoogleAnalyticsV4.instance != null)
			{
				GoogleAnalyticsV4.instance.LogEvent(new EventHitBuilder()
				                                    .SetEventCategory("Category")
				                                    .SetEventAction("Completed_"+categoryName));
			}
		}
	}

	public static void SendPlaySequence(string categoryName, int categoryIndex)
	{
		// Reports only while the stored status is below 1, and every call that passes this check
		// advances the play counter.
		if(SaveLoadHangman.GetCompletedCategoryStatus(categoryIndex) < 1)
		{
			// PLAYED_CATEGORY holds how many categories have been started, so the first new
			// category gets order 1, the next 2.
			int saveIndex = ObscuredPrefs.GetInt (PlayerData.PLAYED_CATEGORY, 0);
			saveIndex ++;
			Debug.Log("Index: " + saveIndex + " Category: " +  categoryName);

			// The incremented count is saved before sending, so a stored 2 makes this category
			// order 3 and the next qualifying call order 4.
			ObscuredPrefs.SetInt (PlayerData.PLAYED_CATEGORY, saveIndex);

			string eventName = "PlayOrder";
			Dictionary<string, object> eventData = new Dictionary<string, object>();
			eventData.Add("CategoryName", categoryName);
			eventData.Add("CategoryName_" + categoryName + ":Order", string.Empty + saveIndex);
			Analytics.CustomEvent (eventName, eventData);

			GameAnalytics.NewDesignEvent ("PlayOrder", 1f);
			GameAnalytics.NewDesignEvent ("PlayOrder:Category_" + categoryName, 1f);
			GameAnalytics.NewDesignEvent ("PlayOrder:Category_" + categoryName + ":Order_" + saveIndex, 1f);
			
			if(GoogleAnalyticsV4.instance != null)
			{
				GoogleAnalyticsV4.instance.LogEvent(new EventHitBuilder()
				                                    .SetEventCategory("Category")
				                                    .SetEventAction("Played_"+categoryName)
				                                    .SetEventLabel("Order_"+saveIndex)
				                                    .SetEventValue(1));
			}
		}
	}
}
