/*
 * Acts as one category row in a list. On enable it caches the scene's StandaloneXMLManager and
 * routes its view, edit and delete buttons to manager calls keyed by CategoryIndex. It then waits
 * until the manager reports categories spawned before writing its label. EditProperty updates the
 * fields and label at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class StandaloneCategoryButton : MonoBehaviour
{
	public string Category;

	public int PointToUnlock;

	public int CategoryIndex;

	private StandaloneXMLManager XMLManager;

	public Button ViewButton;

	public Text ViewText;

	public Button EditButton;

	public Button DeleteButton;

	public void EditProperty(string newCategory, int newPoint)
	{
		Category = newCategory;
		PointToUnlock = newPoint;
		ViewText.text = Category + " - " + PointToUnlock + " points";
	}

	private void OnEnable()
	{
		// The lookup runs only while the reference is unset, so later enables reuse the cached
		// manager.
		if (XMLManager == null)
		{
			XMLManager = Object.FindObjectOfType<StandaloneXMLManager>();
		}
		if (ViewButton)
		{
			// Clearing first keeps repeated enables from stacking duplicate handlers on one click.
			ViewButton.onClick.RemoveAllListeners();
			ViewButton.onClick.AddListener(OnViewClicked);
		}
		if (EditButton)
		{
			EditButton.onClick.RemoveAllListeners();
			EditButton.onClick.AddListener(OnEditClicked);
		}
		if (DeleteButton)
		{
			DeleteButton.onClick.RemoveAllListeners();
			DeleteButton.onClick.AddListener(OnDeleteClicked);
		}
		StartCoroutine(SetLabelWhenSpawned());
	}

	private void OnViewClicked()
	{
		Debug.Log("View Category");
		XMLManager.OnViewCategoryClicked(CategoryIndex);
	}

	private void OnEditClicked()
	{
		Debug.Log("Edit Category");
		XMLManager.OnEditCategoryClicked(CategoryIndex);
	}

	private void OnDeleteClicked()
	{
		Debug.Log("Delete Category");
		XMLManager.OnDeleteCategoryClicked(CategoryIndex);
	}

	private IEnumerator SetLabelWhenSpawned()
	{
		// Polls once per frame, so fields assigned after enabling still reach the label, e.g. "Pop
		// - 30 points".
		while (!XMLManager.CategorySpawned)
		{
			yield return null;
		}
		ViewText.text = Category + " - " + PointToUnlock + " points";
	}

	public void DestroySelf()
	{
		Debug.Log(Category + " destroyed");
		Object.Destroy(base.gameObject);
	}
}
