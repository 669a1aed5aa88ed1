using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Moves focus from this input field to the assigned previous or next field when Tab or Shift+Tab
/// is pressed.
/// </summary>
public class SwitchTab : MonoBehaviour {

	#region Public Variables

	public InputField prevInput;
	public InputField nextInput;

	#endregion

	#region Private Variables

	private InputField thisInputField;
	EventSystem eventSystem;
	bool isFocused;

	#endregion
	
	#region Public Methods

	// This public method can be called when the input field needs to change its previous navigation.
	public void ChangePrev(InputField newPrev)
	{
		prevInput = newPrev;
	}
	
	// This public method can be called when the input field needs to change its next navigation.
	public void ChangeNext(InputField newNext)
	{
		nextInput = newNext;
	}

	#endregion

	#region Unity Events

	// Use this for initialization
	void Start () 
	{	
		// Find event system in scene
		eventSystem = FindObjectOfType<EventSystem> ();
		
		// Get input field object
		thisInputField = GetComponent<InputField> ();
		
		
		if(thisInputField == null)
		{
			Debug.LogWarning(this.name + " doesn't have InputField Component");
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Without an InputField on this object the component does nothing, so Start only warns
		// instead of failing.
		if(thisInputField != null)
		{
			if(thisInputField.isFocused)
			{
				isFocused = true;
			}
			else
			{
				isFocused = false;
			}
			if(isFocused)
			{
				// Check whether a shift key is pressed and switch to the previous selectable UI element.
				if(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
				{
					// Shift is checked before the plain Tab branch, so Shift+Tab goes back and
					// never also moves forward in the same frame.
					if(Input.GetKeyDown(KeyCode.Tab))
					{
						isFocused = false;
						// prevInput and nextInput must be assigned, since the object of a missing
						// field cannot be selected.
						EventSystem.current.SetSelectedGameObject(prevInput.gameObject);
					}
				}
				else
				{
					// Switch to the next selectable UI element
					if(Input.GetKeyDown(KeyCode.Tab))
					{
						isFocused = false;
						EventSystem.current.SetSelectedGameObject(nextInput.gameObject);
					}
				}
			}
		}
	}	

	#endregion
}
