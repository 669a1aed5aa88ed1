/*
 * Hides the quit confirmation window at start, lets other code show or hide it while keeping a
 * visible flag in step, and quits the application when the assigned quit button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuitApplication : MonoBehaviour
{
    /// <summary>
    /// Mirrors the confirmation window's active state; set by Start, ShowQuitWindow and
    /// HideQuitWindow.
    /// </summary>
    public bool IsQuitWindowShowing;

    public GameObject QuitConfirmationWindow;
    public Button QuitButton;

    // Use this for initialization
    void Start()
    {
        IsQuitWindowShowing = false;

        if (QuitConfirmationWindow != null)
        {
            QuitConfirmationWindow.SetActive(false);
        }

        if (QuitButton != null)
        {
            QuitButton.onClick.AddListener(OnQuitClicked);
        }
    }

    public void ShowQuitWindow()
    {
        IsQuitWindowShowing = true;
        QuitConfirmationWindow.SetActive(true);
    }

    public void HideQuitWindow()
    {
        IsQuitWindowShowing = false;
        QuitConfirmationWindow.SetActive(false);
    }

    private void OnQuitClicked()
    {
        Application.Quit();
    }
}
