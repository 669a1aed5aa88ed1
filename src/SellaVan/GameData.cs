using CodeStage.AntiCheat.ObscuredTypes;

namespace SellaVan
{
    /// <summary>
    /// Scores shared between scenes: the current quiz score and the saved totals.
    /// </summary>
    public static class GameData
    {
        public static ObscuredLong Score;
        public static ObscuredLong TotalScore;
        public static ObscuredInt TotalPerfect;
        public static ObscuredInt TotalComplete;
    }
}
