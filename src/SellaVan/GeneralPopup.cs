/*
 * Shows a shared confirmation popup on demand. The first ShowPopup call instantiates the prefab
 * under the scene object named "Canvas" and caches its UIGeneralPopup, and later calls reuse that
 * instance. Each call replaces both callbacks before showing, so only the most recent pair can
 * fire.
 */
using UnityEngine;
using SellaVan.UI;

namespace SellaVan
{
    public class GeneralPopup : Util.SceneSingleton<GeneralPopup> {

        public GameObject PopupPrefab = null;
        public GameObject PopupInstance = null;

        private UIGeneralPopup _generalPopup = null;

        // Use this for initialization
        void Start () {
            // A popup already placed in the scene stays hidden until ShowPopup activates it.
            if (PopupInstance != null)
                PopupInstance.SetActive(false);
        }
	
        public void ShowPopup(string title, string content, System.Action callbackPositive, System.Action callbackNegative)
        {
            if(PopupInstance == null)
            {
                PopupInstance = (GameObject)Instantiate(PopupPrefab, Vector3.zero, Quaternion.identity);
                GameObject canvas = GameObject.Find("Canvas");
                // SetParent keeps the world position, so the anchored position is reset next to
                // centre the popup on its anchors.
                PopupInstance.transform.SetParent(canvas.transform);

                RectTransform rt = PopupInstance.GetComponent<RectTransform>();
                rt.anchoredPosition = Vector2.zero;

                _generalPopup = PopupInstance.GetComponent<UIGeneralPopup>();
            }

            _generalPopup.OnPositiveAction = callbackPositive;
            _generalPopup.OnNegativeAction = callbackNegative;
            // The positive button always reads "OK" here.
            _generalPopup.Show(title, content, "OK");
        }
    }
}
