/*
 * Component whose public methods add score, lives or power-ups, reset saved data, or unlock
 * categories by calling shared game singletons and obscured prefs, with amounts taken from the two
 * inspector fields.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class CheatManager : MonoBehaviour {

    public int starAddition;
    public int hintAddition;

    public void addStar()
    {
        // Reads the score before adding, so the text refresh receives the pre-addition value.
        long previousStar = SellaVan.GameData.Score;
        SellaVan.GameData.Score += starAddition;
        QuizManager.Instance.RefreshScoreText(previousStar);
    }

    public void addHeart()
    {
        LiveManager.Instance.IncreaseLive();
    }

    public void addHint()
    {
        PowerUpManager.Instance.increaseAllPowerUp(hintAddition);
    }

    public void resetData()
    {
        QuizManager.Instance.ResetSaveData();
    }

    public void unlockCategory()
    {
        ObscuredPrefs.SetString(PlayerData.UNLOCKED_CATEGORY, "111111111111111111111111111");
        for(int i = 0; i < 27; i++)
            SaveLoadHangman.SaveCompletedCategory(i, 5);
    }
}
