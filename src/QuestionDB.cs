/*
 * Loads one category of questions from an XML document into five static lists that share an index,
 * so entry i of each list describes question i. AssignQuestion clears the lists, finds the
 * Categories node whose name attribute matches, and reads its first songCount children. Answer
 * texts are read only for multipleChoice questions.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class QuestionDB : MonoBehaviour
{
    public static List<string> Question = new List<string>();

    public static List<string[]> Answer = new List<string[]>();

    public static List<string> CorrectAnswer = new List<string>();

    public static List<string> SongUrl = new List<string>();

    public static List<string> Gameplay = new List<string>();

    private static void ClearQuestion()
    {
        Question.Clear();
        Answer.Clear();
        CorrectAnswer.Clear();
        Gameplay.Clear();
        SongUrl.Clear();
    }

    public static void AssignQuestion(XmlDocument xmlDoc, string category, int songCount)
    {
        ClearQuestion();
        XmlNodeList nodeCategories = xmlDoc.SelectNodes("QuestionDB/Categories");
        XmlNodeList chosenList = null;
        XmlNodeList listOfAnswer;
        XmlNode headQuestion;
        string[] tempAnswer = new string[3];

        // Each matching node overwrites chosenList, so with duplicate names the last one wins. No
        // match leaves every list empty.
        foreach (XmlNode node in nodeCategories)
        {
            if (node.Attributes["name"].Value == category)
            {
                chosenList = node.ChildNodes;
            }
        }

        if (chosenList != null)
        {
            // songCount must not exceed the category's child count, because Item returns null past
            // the end and the attribute read then fails.
            for (int i = 0; i < songCount; i++)
            {
                headQuestion = chosenList.Item(i);
                listOfAnswer = chosenList.Item(i).ChildNodes;
                Question.Add(headQuestion.Attributes["questionText"].Value);
                CorrectAnswer.Add(headQuestion.Attributes["correct"].Value);
                SongUrl.Add(headQuestion.Attributes["songUrl"].Value);
                Gameplay.Add(headQuestion.Attributes["gameplay"].Value);

                if (headQuestion.Attributes["gameplay"].Value == "multipleChoice")
                {
                    tempAnswer[0] = listOfAnswer.Item(0).Attributes["answerText"].Value;
                    tempAnswer[1] = listOfAnswer.Item(1).Attributes["answerText"].Value;
                    tempAnswer[2] = listOfAnswer.Item(2).Attributes["answerText"].Value;
                }

                // A new array is added each time, so later writes to tempAnswer do not change
                // stored entries. Other gameplay types still get an entry, holding the previous
                // question's answers or nulls, which keeps the lists aligned.
                Answer.Add(new string[] { tempAnswer[0], tempAnswer[1], tempAnswer[2] });
            }
        }
    }
}
