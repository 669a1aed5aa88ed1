using UnityEngine;

namespace SellaVan.MoreGames {
    /// <summary>
    /// One game shown by MoreGameIcon: its icon and its store page.
    /// </summary>
    public class MoreGameData {
        public Texture2D IconTexture;
        public string MarketUrl;
    }
}
