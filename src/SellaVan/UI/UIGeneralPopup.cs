/*
 * A popup panel with a title, body text, an optional positive button and a close button. Show
 * fills the texts, shows the positive button only when a label is given, and activates the panel.
 * Each button runs its stored callback and then deactivates the panel. Callers assign
 * OnPositiveAction and OnNegativeAction before calling Show, as GeneralPopup does.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SellaVan.UI
{
    public class UIGeneralPopup : MonoBehaviour {

        public Text Title;
        public Text Content;
        
        public Button OKButton;
        public Button CloseButton;
        
        public Text OKButtonText;
        public Text CancelButtonText;
        
        public System.Action OnPositiveAction = null;
        public System.Action OnNegativeAction = null;

        private Vector3 _okButtonOriPos;
        
        void Start ()
        {
            if(OKButton != null)
            {
                OKButton.onClick.AddListener(OnOKClicked);
                
                // Falls back to the first Text under the button, so that Show can relabel it.
                if(OKButtonText == null)
                    OKButtonText = OKButton.GetComponentInChildren<Text>();

                _okButtonOriPos = OKButton.transform.localPosition;
            }
            
            if(CloseButton != null)
                CloseButton.onClick.AddListener(OnCloseClicked);
        }
        
        public void Show(string title, string content)
        {
            // An empty label hides the positive button, leaving only the close button.
            Show(title, content, string.Empty);
        }   // End of Show with param(title, content)
        
        public void Show(string title, string content, string positiveButton)
        {
            Title.text = title;
            Content.text = content;
            
            // positiveButton must not be null, because its Length is read directly.
            if(positiveButton.Length > 0)
            {
                OKButton.gameObject.SetActive(true);
                
                if(OKButtonText != null)
                {
                    OKButtonText.text = positiveButton;
                }   // End of if
            }
            else
            {
                OKButton.gameObject.SetActive(false);
            }   // End of if-else
            
            // Activates the panel last, so it appears with its texts and button state already set.
            gameObject.SetActive(true);
        }   // End of Show with param(title, content, positiveButton)
        
        private void Hide()
        {
            gameObject.SetActive(false);
        }   // End of Hide
        
        private void OnOKClicked()
        {
            // The callback runs before Hide. A popup shown again from inside the callback is
            // therefore deactivated right after.
            if(OnPositiveAction != null)
                OnPositiveAction();

            Hide();
        }
        
        private void OnCancelClicked()
        {
            if(OnNegativeAction != null)
                OnNegativeAction();

            Hide();
        }   // End of OnCancelClicked
        
        private void OnCloseClicked()
        {
            // Closing the popup counts as a negative answer.
            if(OnNegativeAction != null)
                OnNegativeAction();

            Hide();
        }   // End of OnCloseClicked
    }   // End of UIGeneralPopup class definition
}
