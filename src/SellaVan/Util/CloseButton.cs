/*
 * Deactivates a chosen object when the Button on the same GameObject is clicked. If no target is
 * set, it deactivates the button's own GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SellaVan.Util
{
    [RequireComponent(typeof(Button))]
    public class CloseButton : MonoBehaviour {

        public GameObject ObjectToClose = null;

        // Use this for initialization
        void Start () {
            Button button = GetComponent<Button>();
            
            if (button == null)
            {
                Debug.LogError("CloseButton - Cannot find UnityEngine.UI.Button on " + gameObject.name);
            }
            else
            {
                button.onClick.AddListener(OnCloseClick);
            }
            
            if(ObjectToClose == null)
            {
                // With no target, a click hides this object itself, for example a close button
                // placed directly on the panel it dismisses.
                ObjectToClose = gameObject;
            }
        }	// End of Start()
        
        void OnCloseClick()
        {
            ObjectToClose.SetActive(false);
        }
        
    }   // End of CloseButton class definition
}
