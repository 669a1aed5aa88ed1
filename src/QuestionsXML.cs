/*
 * Holds an editable list of quiz categories and their questions as serializable data classes, so
 * Unity can store them with this component and show them in the inspector.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class QuestionsXML : MonoBehaviour
{

    void Update()
    {

    }

    /// <summary>
    /// A single question. The constructor used fixes GameplayType: three arguments give hangman,
    /// and four give multipleChoice with the extra answers.
    /// </summary>
    [Serializable]
    public class QuestionInfo
    {
        public string GameplayType;

        public string QuestionText;

        public string CorrectAnswer;

        public List<string> OtherAnswer = new List<string>();

        public string SongTitle;

        public string SongUrl;

        public QuestionInfo(string newText, string newCorrect, string newUrl)
        {
            GameplayType = "hangman";
            QuestionText = newText;
            CorrectAnswer = newCorrect;
            SongUrl = newUrl;
        }

        /// <summary>
        /// Copies the answers one element at a time, so later changes to the caller's list do not
        /// reach OtherAnswer.
        /// </summary>
        public QuestionInfo(string newText, string newCorrect, string newUrl, List<string> newAnswer)
        {
            GameplayType = "multipleChoice";
            QuestionText = newText;
            CorrectAnswer = newCorrect;
            SongUrl = newUrl;
            OtherAnswer.Clear();

            for (int i = 0; i < newAnswer.Count; i++)
            {
                OtherAnswer.Add(newAnswer[i]);
            }
        }
    }

    /// <summary>
    /// A category together with its questions. Each constructor sets only some fields; the others
    /// keep their defaults, such as 0, null or false, and Questions keeps its initialised empty
    /// list.
    /// </summary>
    [Serializable]
    public class Category
    {
        public int CategoryIndex;

        public int UnlockPreviousIndex;

        public string CategoryName;

        public int PointToUnlock;

        public string GameplayType;

        public bool IsHidden;

        public List<QuestionInfo> Questions = new List<QuestionInfo>(1);

        public Category()
        {
            CategoryName = "New Category";
            PointToUnlock = 0;
        }

        public Category(int newIndex, int newPreviousIndex, string newName, int newPoint, bool newIsHidden)
        {
            CategoryIndex = newIndex;
            UnlockPreviousIndex = newPreviousIndex;
            CategoryName = newName;
            PointToUnlock = newPoint;
            IsHidden = newIsHidden;
        }

        public Category(string newName, int newPoint, string gameplayType, bool newIsHidden)
        {
            CategoryName = newName;
            PointToUnlock = newPoint;
            GameplayType = gameplayType;
            IsHidden = newIsHidden;
        }

        public Category(string newName, int newPoint, bool newIsHidden)
        {
            CategoryName = newName;
            PointToUnlock = newPoint;
            IsHidden = newIsHidden;
        }

        public Category(string newName, int newPoint)
        {
            CategoryName = newName;
            PointToUnlock = newPoint;
        }
    }

    /// <summary>
    /// The capacity of 1 only presizes the list; it starts empty.
    /// </summary>
    public List<Category> CategoryList = new List<Category>(1);
}
