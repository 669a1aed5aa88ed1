/*
 * Persists hangman and multiple-choice progress per category through ObscuredPrefs. Most keys hold
 * one comma-separated string with one entry per category, read and rewritten by splitting on
 * commas and replacing the entry at categoryIndex. Each "CATEGORY_n" key instead holds a
 * comma-separated queue of skipped questions, each entry a pipe-separated record: the 1-based
 * question index, the gameplay fields, and the gameplay type last. SaveData writes both forms,
 * AssignSkippedQuestionData pops the queue's front into the static Skipped fields, and
 * SetPlaceHolder pads stored lists to the current category count before any write.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class SaveLoadHangman : MonoBehaviour {
	/// <summary>
	/// Scratch buffer shared by SetPlaceHolder and its callers: it holds the last key loaded, so
	/// each section must call SetPlaceHolder before splitting it.
	/// </summary>
	private static string placeHolder = string.Empty;
	private static string emptyData = string.Empty;

	public static int SkippedQuestionIndex;
	public static string SkippedGameplayType;
	public static int NextSkippedQuestionIndex = 0;
	public static List<char> SkippedQuestionAnswer = new List<char>();
	public static List<bool> SkippedQuestionFilledAnswer = new List<bool>();
	public static bool[] SkippedPressedAlphabet = new bool[26];
	public static bool[] SkippedAnswerPressed = new bool[3];

	private static List<string> LoadedCategoryData;

	/// <summary>
	/// Counts the queued skipped records for a category by splitting on commas; a missing key gives
	/// 0.
	/// </summary>
	public static int GetSkippedQuestionDataCount(int categoryIndex)
	{
		if(!ObscuredPrefs.HasKey("CATEGORY_" + categoryIndex))
			return 0;

		return ObscuredPrefs.GetString("CATEGORY_" + categoryIndex).Split(new string[]{","}, System.StringSplitOptions.None).Length;
	}

	/// <summary>
	/// Pops the front record of the skipped queue into the static fields. For the queue
	/// "4|ab|10|00...|hangman,7|010|multipleChoice" it sets SkippedQuestionIndex to 3,
	/// NextSkippedQuestionIndex to 6 and the type to "hangman", then stores back only the second
	/// record. The key must exist with at least one record.
	/// </summary>
	public static void AssignSkippedQuestionData(int categoryIndex)
	{
		Debug.Log(ObscuredPrefs.GetString("CATEGORY_" + categoryIndex));

		LoadedCategoryData = new List<string>(ObscuredPrefs.GetString("CATEGORY_" + categoryIndex).Split(new string[]{","}, System.StringSplitOptions.None));

		string[] splittedCategoryData = LoadedCategoryData[0].Split(new string[]{"|"}, System.StringSplitOptions.None);
		// Stored indices are 1-based, so one is subtracted to get the 0-based question.
		SkippedQuestionIndex = int.Parse(splittedCategoryData[0]) - 1;

		if(LoadedCategoryData.Count > 1)
		{
			NextSkippedQuestionIndex = int.Parse(LoadedCategoryData[1].Split(new string[]{"|"}, System.StringSplitOptions.None)[0]) - 1;
		}

		// The type is always the last pipe field, whatever the record's field count.
		SkippedGameplayType = splittedCategoryData[splittedCategoryData.Length - 1];

		if(SkippedGameplayType == "hangman")
		{
			//Answer
			SkippedQuestionAnswer.Clear();
			// Hangman records hold answer, filled flags and pressed-alphabet flags in fields 1 to
			// 3; any character other than '0' counts as true.
			for(int i = 0; i < splittedCategoryData[1].Length; i++)
			{		
				SkippedQuestionAnswer.Add(splittedCategoryData[1][i]);
			}
			
			//IsAnswerFilled
			SkippedQuestionFilledAnswer.Clear();
			for(int i = 0; i < splittedCategoryData[2].Length; i++)
			{		
				if(splittedCategoryData[2][i] == '0')
				{
					SkippedQuestionFilledAnswer.Add(false);
				}
				else
				{
					SkippedQuestionFilledAnswer.Add(true);
				}
				
			}

			for(int i = 0; i < splittedCategoryData[3].Length; i++)
			{
				if(splittedCategoryData[3][i] == '0')
				{
					// Writes into the fixed 26-slot array, so the field must have at most 26
					// characters; slots past its length keep their previous values.
					SkippedPressedAlphabet[i] = false;
				}
				else
				{
					SkippedPressedAlphabet[i] = true;
				}
			}
		}
		//Multiple Choice
		else if(SkippedGameplayType == "multipleChoice")
		{
			// Multiple-choice records hold the pressed-button flags in field 1, written into the
			// fixed 3-slot array.
			for(int i = 0; i < splittedCategoryData[1].Length; i++)
			{		
				if(splittedCategoryData[1][i] == '0')
				{
					SkippedAnswerPressed[i] = false;
				}
				else
				{
					SkippedAnswerPressed[i] = true;
				}
			}
		}

		// The popped record is removed; the rest is written back, or the key is deleted and the
		// next index set to -1 once the queue is empty.
		LoadedCategoryData.RemoveAt(0);
		if(LoadedCategoryData.Count > 0)
		{
			ObscuredPrefs.SetString("CATEGORY_" + categoryIndex, string.Join(",", LoadedCategoryData.ToArray()));
		}
		else
		{
			Debug.Log("Delete Save");
			ObscuredPrefs.DeleteKey("CATEGORY_" + categoryIndex);
			NextSkippedQuestionIndex = -1;
		}
	}

	
	#region Load HangmanData
	/// <summary>
	/// Entries hold 1-based indices with "0" meaning no progress; e.g. stored "0,5,0" and category
	/// 1 gives 4. A category beyond the list gives 0, while a stored "0" gives -1.
	/// </summary>
	public static int GetQuestionIndex(int categoryIndex)
	{
		string[] questionsIndex = ObscuredPrefs.GetString(PlayerData.SAVED_QUESTION_INDEX).Split(new string[]{","}, System.StringSplitOptions.None);

		if(questionsIndex.Length > categoryIndex)
			return int.Parse(questionsIndex[categoryIndex]) - 1;
		else
			return 0;
	}

	public static int GetWrongCount(int categoryIndex)
	{
		string[] wrongCount = ObscuredPrefs.GetString(PlayerData.SAVED_WRONG_COUNT).Split(new string[]{","}, System.StringSplitOptions.None);

		if(wrongCount.Length > categoryIndex)
			return int.Parse(wrongCount[categoryIndex]);
		else
			return 0;
	}

	public static int GetPerfectCount(int categoryIndex)
	{
		string[] perfectCount = ObscuredPrefs.GetString(PlayerData.SAVED_PERFECT_COUNT).Split(new string[]{","}, System.StringSplitOptions.None);

		if(perfectCount.Length > categoryIndex)
			return int.Parse(perfectCount[categoryIndex]);
		else
			return 0;
	}

	/// <summary>
	/// Returns the pressed flags of the three answer buttons. Unlike the counters above there is no
	/// length check, so categoryIndex must be inside the stored list and the entry at most 3
	/// characters long.
	/// </summary>
	public static bool[] GetPressedAnswerButton(int categoryIndex)
	{
		bool[] _pressedButton = new bool[3];

		string[] pressedAnswer = ObscuredPrefs.GetString(PlayerData.SAVED_ANSWER_PRESSED).Split(new string[]{","}, System.StringSplitOptions.None);

		char[] charAnswer = pressedAnswer[categoryIndex].ToCharArray();

		for(int i = 0; i < charAnswer.Length; i++)
		{
			if(charAnswer[i] == '0')
			{
				_pressedButton[i] = false;
			}
			else
			{
				_pressedButton[i] = true;
			}
		}

		return _pressedButton;
	}

	/// <summary>
	/// Turns the stored answer string of the category into a character list; categoryIndex must be
	/// inside the stored list.
	/// </summary>
	public static List<char> GetSavedAnswer(int categoryIndex)
	{
		List<char> answerChar = new List<char>();

		string[] _savedAnswer = ObscuredPrefs.GetString(PlayerData.SAVED_ANSWER).Split(new string[]{","}, System.StringSplitOptions.None);

		char[] _answerChar = _savedAnswer[categoryIndex].ToCharArray(0, _savedAnswer[categoryIndex].Length);
		
		for(int i = 0; i < _answerChar.Length; i++)
		{
			answerChar.Add(_answerChar[i]);
		}

		Debug.Log(new string(_answerChar));

		return answerChar;
	}

	/// <summary>
	/// Decodes the per-letter filled flags, '0' as false and anything else as true.
	/// </summary>
	public static List<bool> GetFilledAnswer(int categoryIndex)
	{
		List<bool> savedFilledAnswer = new List<bool>();

		string[] _savedIsFilled = ObscuredPrefs.GetString(PlayerData.SAVED_FILLED_ANSWER).Split(new string[]{","}, System.StringSplitOptions.None);

		string savedIsFilled = _savedIsFilled[categoryIndex];

		char[] _charIsFilled = savedIsFilled.ToCharArray();

		for(int i = 0; i < _charIsFilled.Length; i++)
		{
			if(_charIsFilled[i] == '0')
			{
				savedFilledAnswer.Add(false);
			}
			else
			{
				savedFilledAnswer.Add(true);
			}
		}

		Debug.Log(new string(_charIsFilled));

		return savedFilledAnswer;
	}

	/// <summary>
	/// Decodes up to 26 alphabet flags; slots past the stored string stay false.
	/// </summary>
	public static bool[] GetPressedAlphabet(int categoryIndex)
	{
		bool[] _pressedButton = new bool[26];

		string[] _pressedAlphabet = ObscuredPrefs.GetString(PlayerData.SAVED_ALPHABET_PRESSED).Split(new string[]{","}, System.StringSplitOptions.None);

		string pressedAlphabet = _pressedAlphabet[categoryIndex];

		char[] _charPressedAlphabet = pressedAlphabet.ToCharArray();
		
		for(int i = 0; i < _charPressedAlphabet.Length; i++)
		{
			if(_charPressedAlphabet[i] == '0')
			{
				_pressedButton[i] = false;
			}
			else
			{
				_pressedButton[i] = true;
			}
		}

		return _pressedButton;
	}

	public static bool GetSavedSkipStatus(int categoryIndex)
	{
		string[] _isSavedSkip = ObscuredPrefs.GetString(PlayerData.SAVED_SKIP_STATUS).Split(new string[]{","}, System.StringSplitOptions.None);

		// Only the exact text "true" counts; anything else, including "0" padding, reads as false.
		bool isSavedSkip = (_isSavedSkip[categoryIndex] == "true"? true : false);

		return isSavedSkip;
	}
	#endregion

	public static void ResetDataOnIndex(int categoryIndex)
	{
		string[] _dataArray = ObscuredPrefs.GetString(PlayerData.SAVED_QUESTION_INDEX).Split(new string[]{","}, System.StringSplitOptions.None);
		
		// "0" is the value IsDataExist treats as no saved progress; the other keys for the
		// category are left as they are.
		_dataArray[categoryIndex] = "0";
		
		ObscuredPrefs.SetString(PlayerData.SAVED_QUESTION_INDEX, string.Join(",", _dataArray));

		Debug.Log("Category index: " + categoryIndex + " data is deleted");
	}

	/// <summary>
	/// True only when the question-index key exists, covers the category, and its entry is not "0".
	/// </summary>
	public static bool IsDataExist(int categoryIndex)
	{
		if(ObscuredPrefs.HasKey(PlayerData.SAVED_QUESTION_INDEX))
		{
			string[] _dataArray = ObscuredPrefs.GetString(PlayerData.SAVED_QUESTION_INDEX).Split(new string[]{","}, System.StringSplitOptions.None);


			if(categoryIndex < _dataArray.Length)
			{
				if(_dataArray[categoryIndex] == "0")
				{
					return false;
				}
				else
				{
					Debug.Log("Load Data");
					return true;
				}
			}
			else
			{
				return false;
			}
		}

		return false;
	}

	public static bool IsSkippedQuestionExist(int categoryIndex)
	{
		if(ObscuredPrefs.HasKey("CATEGORY_" + categoryIndex))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Deletes every player key and then each skipped queue for categories below the current
	/// CategoriesCount.
	/// </summary>
	public static void ClearData()
	{
		ObscuredPrefs.DeleteKey(PlayerData.POINT_COUNT_KEY);
		ObscuredPrefs.DeleteKey(PlayerData.TOTAL_SCORE_KEY);
		ObscuredPrefs.DeleteKey(PlayerData.COMPLETED_CATEGORY);
		ObscuredPrefs.DeleteKey(PlayerData.UNLOCKED_CATEGORY);
		ObscuredPrefs.DeleteKey(PlayerData.PLAYED_CATEGORY);
		ObscuredPrefs.DeleteKey(PlayerData.DATE_TIME_KEY);
		ObscuredPrefs.DeleteKey(PlayerData.WATCH_ADS_KEY);
		ObscuredPrefs.DeleteKey(PlayerData.RECOVERY_COUNT_KEY);
		ObscuredPrefs.DeleteKey(PlayerData.SAVED_CATEGORY_COUNT);
		ObscuredPrefs.DeleteKey(PlayerData.SAVED_QUESTION_INDEX);
		ObscuredPrefs.DeleteKey(PlayerData.SAVED_ANSWER);
		ObscuredPrefs.DeleteKey(PlayerData.SAVED_ANSWER_PRESSED);
		ObscuredPrefs.DeleteKey(PlayerData.SAVED_FILLED_ANSWER);
		ObscuredPrefs.DeleteKey(PlayerData.SAVED_ALPHABET_PRESSED);
		ObscuredPrefs.DeleteKey(PlayerData.SAVED_WRONG_COUNT);
		ObscuredPrefs.DeleteKey(PlayerData.SAVED_PERFECT_COUNT);
		ObscuredPrefs.DeleteKey(PlayerData.SAVED_SKIP_STATUS);

		for(int i = 0; i < CategoryManager.CategoriesCount; i++)
		{
			if(ObscuredPrefs.HasKey("CATEGORY_" + i))
			{
				Debug.Log("Clear Data: " + i);
				ObscuredPrefs.DeleteKey("CATEGORY_" + i);
			}
		}

		Debug.Log("Data Deleted");
	}

	#region Save Data
	/// <summary>
	/// Hangman overloads pass no button flags and the type "hangman"; the shorter form saves zero
	/// counts and no skip record.
	/// </summary>
	public static void SaveData(int categoryIndex, int questionIndex, string answer, List<bool> isAnswerFilled, bool[] alphabetPressed, int wrongCount, int perfectCount, bool isSkipping, bool isSavingSkip)
	{
		SaveData(categoryIndex, questionIndex, null, answer, isAnswerFilled, alphabetPressed, wrongCount, perfectCount, "hangman", isSkipping, isSavingSkip);
	}

	public static void SaveData(int categoryIndex, int questionIndex, string answer, List<bool> isAnswerFilled, bool[] alphabetPressed, bool isSkipping)
	{
		SaveData(categoryIndex, questionIndex, null, answer, isAnswerFilled, alphabetPressed, 0, 0, "hangman", isSkipping, false);
	}

	/// <summary>
	/// Multiple-choice overloads pass an empty answer, no letter lists and the type
	/// "multipleChoice".
	/// </summary>
	public static void SaveData(int categoryIndex, int questionIndex, bool[] pressedButton, int wrongCount, int perfectCount, bool isSkipping, bool isSavingSkip)
	{
		SaveData(categoryIndex, questionIndex, pressedButton, string.Empty, null, null, wrongCount, perfectCount, "multipleChoice", isSkipping, isSavingSkip);
	}

	public static void SaveData(int categoryIndex, int questionIndex, bool[] pressedButton, bool isSkipping)
	{
		SaveData(categoryIndex, questionIndex, pressedButton, string.Empty, null, null, 0, 0, "multipleChoice", isSkipping, false);
	}

	/// <summary>
	/// With isSkipping, the per-category keys stay untouched and a record "index|fields|type" is
	/// appended to the end of the category's queue. Otherwise each key's entry is replaced and
	/// persisted, and with isSavingSkip a record of the same shape is built and put in front of an
	/// existing queue. Each section loads its key through SetPlaceHolder, so categoryIndex must be
	/// below the padded length.
	/// </summary>
	public static void SaveData(int categoryIndex, int questionIndex, bool[] pressedButton, string answer, List<bool> isAnswerFilled, bool[] alphabetPressed, int wrongCount, int perfectCount, string gameplayType, bool isSkipping, bool isSavingSkip)
	{
		string skippedData = string.Empty;
		if(isSkipping)
		{
			if(ObscuredPrefs.HasKey("CATEGORY_" + categoryIndex))
			{
				skippedData = ObscuredPrefs.GetString("CATEGORY_" + categoryIndex);
				// The comma separates the new record from the queued ones, so the appended record
				// lands at the end.
				skippedData += ",";
			}
		}

		//Question Index
		SetPlaceHolder(PlayerData.SAVED_QUESTION_INDEX);

		string[] questionIndexArray = placeHolder.Split(new string[]{","}, System.StringSplitOptions.None);
		
		// Stored 1-based; e.g. questionIndex 4 is saved as "5", so "0" stays free for no progress.
		questionIndexArray[categoryIndex] = (questionIndex + 1) .ToString();

		if(!isSkipping)
		{
			placeHolder = string.Join(",", questionIndexArray);
			
			Debug.Log ("Saved Question Index: " + placeHolder);
			
			ObscuredPrefs.SetString(PlayerData.SAVED_QUESTION_INDEX, placeHolder);

			if(isSavingSkip)
			{
				// Here the pipe comes after the index, so the following field is added without a
				// leading pipe; the skipping branch below puts pipes before each field instead,
				// and both build the same record.
				skippedData += questionIndexArray[categoryIndex] + "|";
			}
		}
		else
		{
			skippedData += string.Empty + questionIndexArray[categoryIndex];
		}

		//WrongCount
		SetPlaceHolder(PlayerData.SAVED_WRONG_COUNT);

		string[] _wrongCount = placeHolder.Split(new string[]{","}, System.StringSplitOptions.None);
		
		// Counters are written only on normal saves; skipped records carry no counts.
		_wrongCount[categoryIndex] = (wrongCount).ToString();

		if(!isSkipping)
		{
			placeHolder = string.Join(",", _wrongCount);
			
			Debug.Log ("Saved Wrong Count: " + placeHolder);
			
			ObscuredPrefs.SetString(PlayerData.SAVED_WRONG_COUNT, placeHolder);
		}

		//PerfectCount
		SetPlaceHolder(PlayerData.SAVED_PERFECT_COUNT);

		string[] _perfectCount = placeHolder.Split(new string[]{","}, System.StringSplitOptions.None);
		
		_perfectCount[categoryIndex] = (perfectCount).ToString();

		if(!isSkipping)
		{
			placeHolder = string.Join(",", _perfectCount);
			
			Debug.Log ("Saved Perfect Count: " + placeHolder);
			
			ObscuredPrefs.SetString(PlayerData.SAVED_PERFECT_COUNT, placeHolder);
		}

		SetPlaceHolder(PlayerData.SAVED_ANSWER_PRESSED);

		string[] _pressedAnswer = placeHolder.Split(new string[]{","}, System.StringSplitOptions.None);

		//Multiple Choice
		if(gameplayType == "multipleChoice")
		{

			string savedPressedAnswer = string.Empty;

			// Each button becomes '1' or '0', e.g. {true,false,false} gives "100"; pressedButton
			// must be non-null for this type.
			for(int i = 0; i < pressedButton.Length; i++)
			{
				if(pressedButton[i])
					savedPressedAnswer += "1";
				else
					savedPressedAnswer += "0";
			}
			
			Debug.Log ("Saved Answer Pressed: " + placeHolder);
			
			_pressedAnswer[categoryIndex] = savedPressedAnswer;
			
			if(!isSkipping)
			{
				placeHolder = string.Join(",", _pressedAnswer);
				
				Debug.Log ("Saved Answer Pressed: " + placeHolder);
				
				ObscuredPrefs.SetString(PlayerData.SAVED_ANSWER_PRESSED, placeHolder);				
			
				if(isSavingSkip)
				{
					skippedData += string.Empty + _pressedAnswer[categoryIndex];
				}
			}
			else
			{
				skippedData += "|" + _pressedAnswer[categoryIndex];
			}
		}

		SetPlaceHolder(PlayerData.SAVED_ANSWER);

		string[] _userAnswer = placeHolder.Split(new string[]{","}, System.StringSplitOptions.None);

		//Hangman
		if(gameplayType == "hangman")
		{
			_userAnswer[categoryIndex] = answer;

            if(!isSkipping)
			{
				placeHolder = string.Join(",", _userAnswer);
				
				Debug.Log ("Saved Answer: " + placeHolder);
				
				ObscuredPrefs.SetString(PlayerData.SAVED_ANSWER, placeHolder);
	
				if(isSavingSkip)
				{
					skippedData += string.Empty + _userAnswer[categoryIndex];
				}
			}
			else
			{
				skippedData += "|" + _userAnswer[categoryIndex];
			}
		}

		SetPlaceHolder(PlayerData.SAVED_FILLED_ANSWER);

		string[] _savedIsFilled = placeHolder.Split(new string[]{","}, System.StringSplitOptions.None);

		//Hangman
		if(gameplayType == "hangman")
		{
			string savedIsFilled = string.Empty;
			// isAnswerFilled and alphabetPressed must be non-null for hangman; each flag becomes
			// one character, as above.
			for(int i = 0; i < isAnswerFilled.Count; i++)
			{
				if(isAnswerFilled[i])
					savedIsFilled += "1";
				else
					savedIsFilled += "0";
			}

			_savedIsFilled[categoryIndex] = savedIsFilled;
			
			if(!isSkipping)
			{
				placeHolder = string.Join(",", _savedIsFilled);
				
				Debug.Log ("Saved Filled Answer: " + placeHolder);
				
				ObscuredPrefs.SetString(PlayerData.SAVED_FILLED_ANSWER, placeHolder);			
				
				if(isSavingSkip)
				{
					skippedData += "|" + _savedIsFilled[categoryIndex];
				}
			}
			else
			{
				skippedData += "|" + _savedIsFilled[categoryIndex];
			}
		}

		SetPlaceHolder(PlayerData.SAVED_ALPHABET_PRESSED);

		string[] _savedAlphabetPressed = placeHolder.Split(new string[]{","}, System.StringSplitOptions.None);
		
		//Hangman
		if(gameplayType == "hangman")
		{
			string savedAlphabetPressed = string.Empty;
			for(int i = 0; i < alphabetPressed.Length; i++)
			{
				if(alphabetPressed[i])
					savedAlphabetPressed += "1";
				else
					savedAlphabetPressed += "0";
			}
			
			_savedAlphabetPressed[categoryIndex] = savedAlphabetPressed;
			
			if(!isSkipping)
			{
				placeHolder = string.Join(",", _savedAlphabetPressed);
				
				Debug.Log ("Saved Alphabet Pressed " + placeHolder);
				
				ObscuredPrefs.SetString(PlayerData.SAVED_ALPHABET_PRESSED, placeHolder);			
				
				if(isSavingSkip)
				{
					skippedData += "|" + _savedAlphabetPressed[categoryIndex];
				}
			}
			else
			{
				skippedData += "|" + _savedAlphabetPressed[categoryIndex];
			}
		}

		SetPlaceHolder(PlayerData.SAVED_SKIP_STATUS);

		// Example: CATEGORY_2 holding "3|010|multipleChoice", skipping question 4 with buttons
		// "100" gives "3|010|multipleChoice,5|100|multipleChoice".
		if(isSkipping)
		{
			skippedData += "|" + gameplayType;

			ObscuredPrefs.SetString("CATEGORY_" + categoryIndex, skippedData);

			Debug.Log(skippedData);
		}
		else
		{
			string[] _skipDataArray = placeHolder.Split(new string[]{","}, System.StringSplitOptions.None);	
			// The skip status and the saved category count are updated only on normal saves.
			_skipDataArray[categoryIndex] = (!isSavingSkip? "false" : "true");
			Debug.Log(_skipDataArray[categoryIndex] + " saved");
			placeHolder = string.Join(",", _skipDataArray);	
			ObscuredPrefs.SetString(PlayerData.SAVED_SKIP_STATUS, placeHolder);
			ObscuredPrefs.SetInt(PlayerData.SAVED_CATEGORY_COUNT, CategoryManager.CategoriesCount);

			if(isSavingSkip)
			{
				skippedData += "|" + gameplayType;

				// The new record is written only when a queue already exists; it then becomes the
				// front record, so AssignSkippedQuestionData pops it first.
				if(ObscuredPrefs.HasKey("CATEGORY_" + categoryIndex))
				{
					skippedData += ",";
					skippedData += ObscuredPrefs.GetString("CATEGORY_" + categoryIndex);
					ObscuredPrefs.SetString("CATEGORY_" + categoryIndex, skippedData);
					
					Debug.Log("Loaded: " + skippedData);
				}
			}
		}

	}
	#endregion
	
	#region Category Data
	
	/// <summary>
	/// Returns the stored completion value, or 0 when the key is missing or shorter than
	/// categoryIndex.
	/// </summary>
	public static int GetCompletedCategoryStatus(int categoryIndex)
	{
		if(ObscuredPrefs.HasKey(PlayerData.COMPLETED_CATEGORY))
		{
			
			string[] _completedCategoryData = ObscuredPrefs.GetString(PlayerData.COMPLETED_CATEGORY).Split(new string[]{","}, System.StringSplitOptions.None);
			
			if(_completedCategoryData.Length > categoryIndex)
			{
				return int.Parse(_completedCategoryData[categoryIndex]);
			}
			else
			{
				return 0;
			}
		}
		
		return 0;
	}

	/// <summary>
	/// Marks the category with "1" in the completion list padded by SetPlaceHolder.
	/// </summary>
	public static void SavePlayedCategory(int categoryIndex)
	{
		SetPlaceHolder(PlayerData.COMPLETED_CATEGORY);
		
		string[] _completedCategoryData = placeHolder.Split(new string[]{","}, System.StringSplitOptions.None);
		
        Debug.Log("Loaded: " + placeHolder);
        Debug.Log("Loaded Length: " + _completedCategoryData.Length);
        
        _completedCategoryData[categoryIndex] = "1";

		placeHolder = string.Join(",", _completedCategoryData);
		
		Debug.Log("Completed Category: " + placeHolder);
		
		ObscuredPrefs.SetString(PlayerData.COMPLETED_CATEGORY, placeHolder);
	}

	/// <summary>
	/// Stores completeType as text, replacing the category's completion value, including one
	/// written by SavePlayedCategory.
	/// </summary>
	public static void SaveCompletedCategory(int categoryIndex, int completeType)
	{
		
		SetPlaceHolder(PlayerData.COMPLETED_CATEGORY);
		
		string[] _completedCategoryData = placeHolder.Split(new string[]{","}, System.StringSplitOptions.None);
		
        _completedCategoryData[categoryIndex] = string.Empty + (completeType);
		
		placeHolder = string.Join(",", _completedCategoryData);
		
		Debug.Log("Completed Category: " + placeHolder);
		
		ObscuredPrefs.SetString(PlayerData.COMPLETED_CATEGORY, placeHolder);
	}

	#endregion

	/// <summary>
	/// Loads the key into placeHolder or, when missing, a list of CategoriesCount zeros, e.g.
	/// "0,0,0" for three. A stored list shorter than CategoriesCount gets ",0" entries until the
	/// counts match; a longer one is kept as it is.
	/// </summary>
	private static void SetPlaceHolder(string key)
	{
		emptyData = string.Empty;
		
		for(int i = 0; i < CategoryManager.CategoriesCount; i++)
		{
			if(i == CategoryManager.CategoriesCount - 1)
			{
				emptyData += "0";
			}
			else
			{
				emptyData += "0,";
			}
		}
		
		placeHolder = string.Empty;
		
		if(ObscuredPrefs.HasKey(key))
		{
			placeHolder = ObscuredPrefs.GetString(key);
			int length = ObscuredPrefs.GetString(key).Split(new string[]{","}, System.StringSplitOptions.None).Length;
			if(CategoryManager.CategoriesCount > length)
			{
				Debug.Log("Category Count is higher");
				int difference = CategoryManager.CategoriesCount - length;
				// Separators depend on position: for "1,0" and 5 categories the difference is 3,
				// adding ",0,", "0," and "0" to give "1,0,0,0,0"; a difference of 1 adds just
				// ",0".
				for(int i = 0; i < difference; i++)
				{
					if(i == 0 && i == difference - 1)
					{
						placeHolder += ",0";
					}
					else if(i == 0)
					{
						placeHolder += ",0,";
					}
					else if(i == difference - 1)
					{
						placeHolder += "0";
					}
					else
					{
						placeHolder += "0,";
					}
				}
			}
		}
		else
		{
			placeHolder = emptyData;
		}
		
	}
}
