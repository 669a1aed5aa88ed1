/*
 * Saves one category's hangman progress, reads it back through SaveLoadHangman's getters, then
 * resets it.
 */
using System.Collections.Generic;
using Xunit;

namespace Tests
{
    public class SaveLoadHangmanTests : SceneTest
    {
        [Fact]
        public void SavedProgressIsKeptPerCategoryInCommaLists()
        {
            // The category count is fixed before saving, since progress is kept per category and
            // index 2 must lie within it.
            CategoryManager.CategoriesCount = 4;
            Assert.False(SaveLoadHangman.IsDataExist(2));

            SaveLoadHangman.SaveData(2, 1, new bool[] { false, true, false }, 1, 0, false, false);

            Assert.True(SaveLoadHangman.IsDataExist(2));
            Assert.False(SaveLoadHangman.IsDataExist(1));
            Assert.Equal(1, SaveLoadHangman.GetQuestionIndex(2));
            // A category with nothing saved gives -1 as its question index.
            Assert.Equal(-1, SaveLoadHangman.GetQuestionIndex(0));
            Assert.Equal(1, SaveLoadHangman.GetWrongCount(2));
            Assert.Equal(new bool[] { false, true, false }, SaveLoadHangman.GetPressedAnswerButton(2));

            SaveLoadHangman.ResetDataOnIndex(2);
            Assert.False(SaveLoadHangman.IsDataExist(2));
        }
    }
}
