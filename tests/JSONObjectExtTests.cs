/*
 * Checks how ToHashtable converts a parsed JSONObject. Strings stay strings, whole numbers come
 * back as long and fractions as float. An object held directly by a key stays a JSONObject, while
 * one inside an array becomes a Hashtable.
 */
using System.Collections;
using SellaVan.Extension;
using Xunit;

namespace Tests
{
    public class JSONObjectExtTests
    {
        [Fact] // L1
        public void ToHashtableKeepsStringsNumbersObjectsAndArrays()
        {
            Hashtable table = new JSONObject("{\"name\":\"Luna Vex\",\"count\":3,\"score\":2.5,\"song\":{\"id\":1001},\"list\":[\"a\",7,0.5,{\"id\":1002}]}").ToHashtable();

            Assert.Equal("Luna Vex", table["name"]);
            Assert.Equal(3L, table["count"]);
            Assert.Equal(2.5f, table["score"]);
            Assert.Equal(1001L, ((JSONObject)table["song"])["id"].i);
            ArrayList list = (ArrayList)table["list"];
            Assert.Equal(new object[] { "a", 7L, 0.5f }, list.GetRange(0, 3).ToArray());
            Assert.Equal(1002L, ((Hashtable)list[3])["id"]);

            // Nested arrays come back as an ArrayList of Hashtables, each keyed by its own
            // position, so the inner list at index 1 sits under key 1.
            ArrayList grid = (ArrayList)new JSONObject("{\"grid\":[[1,2],[3]]}").ToHashtable()["grid"];
            Assert.Equal(new object[] { 1L, 2L }, ((ArrayList)((Hashtable)grid[0])[0]).ToArray());
            Assert.Equal(new object[] { 3L }, ((ArrayList)((Hashtable)grid[1])[1]).ToArray());
        }
    }
}
