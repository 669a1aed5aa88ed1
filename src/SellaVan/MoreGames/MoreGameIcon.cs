/*
 * Shows one game's icon and opens its market link on click, falling back to a placeholder texture
 * and a fixed link while no data is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SellaVan.MoreGames {
    public class MoreGameIcon : MonoBehaviour {
        public RawImage Icon;
        public Button IconButton;

        private MoreGameData _data;

        /// <summary>
        /// Start resets the data to null, so data passed to SetData before Start runs is replaced.
        /// </summary>
        private void Start () {
            IconButton.onClick.AddListener (OnClickButton);
            SetData (null);
        }

        public void SetData (MoreGameData data) {
            _data = data;
            if (data != null) {
                Icon.texture = data.IconTexture;
            } else {
                Icon.texture = Resources.Load<Texture2D> ("more_games_icon_empty");
            }
        }

        private void OnClickButton () {
            if (_data != null) {
                Application.OpenURL (_data.MarketUrl);
            } else {
                Application.OpenURL ("http://publisher.example/");
            }
        }
    }
}
