/*
 * Collects the string keys under which player data is saved; AnalyticsSender reads and writes the
 * count under PLAYED_CATEGORY through ObscuredPrefs.
 */
using UnityEngine;

public class PlayerData : MonoBehaviour 
{
	/// <summary>
	/// The key strings are opaque identifiers; changing one leaves any value saved under the old
	/// key unreachable, because lookups go by exact key.
	/// </summary>
	public const string POINT_COUNT_KEY = "GmoUQSu";
	public const string TOTAL_SCORE_KEY = "J0kC0rz";
	public const string LIVE_COUNT_KEY = "rB3Mmwm";
	public const string RECOVERY_COUNT_KEY = "Xo1Rnej";
	public const string DATE_TIME_KEY = "djCNO0H";
	public const string UNLOCKED_CATEGORY = "aEjd091";
	public const string COMPLETED_CATEGORY = "j8uKmAE";
	public const string PLAYED_CATEGORY = "3zEJEIM";
	public const string INTERS_COUNTER = "wxbE6qY";
	public const string WATCH_ADS_KEY = "xqkwIne";
	
	public const string DELETE_KEY_KEY = "jIncIXy";
	public const string GET_ANSWER_KEY = "exKMyIi";
	public const string DELETE_CHOICE_KEY = "4CwkGHs";
	public const string ASK_AUDIENCE_KEY = "ZnXaGDl";
	public const string GET_ALL_ANSWER_KEY = "1wgdIdq";
	
	public const string ACHIEVEMENT_PERFECT = "lrhxUfS";
	public const string ACHIEVEMENT_COMPLETE = "JSdXUFF";

	public const string SAVED_CATEGORY_COUNT = "n27mYDd";
	public const string SAVED_ANSWER = "9a3erYo";
	public const string SAVED_FILLED_ANSWER = "GIgzTiL";
	public const string SAVED_ALPHABET_PRESSED = "vok17Oi";
	public const string SAVED_QUESTION_INDEX = "ktLGHJs";
	public const string SAVED_ANSWER_PRESSED = "efb351d";
	public const string SAVED_WRONG_COUNT = "zfi9rBS";
	public const string SAVED_PERFECT_COUNT = "7REBslv";
	public const string SAVED_SKIP_STATUS = "GeCaayY";

}
