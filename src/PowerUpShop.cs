/*
 * Wires the shop's child buttons at startup: the first button found closes the shop bar, and each
 * later one logs its position minus one.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerUpShop : MonoBehaviour {

	public Button[] BuyButton;
	public int[] BuyCount;
	public Button BackButton;

	// Use this for initialization
	void Start () {
		BuyCount = new int[]{1,3,10,25,60};
		BuyButton = GetComponentsInChildren<Button>();

		for(int i = 0; i< BuyButton.Length; i++)
		{
			if(i == 0)
			{
				BuyButton[i].onClick.AddListener(OnBackClicked);
			}
			else
			{
				// Copied per iteration so each lambda keeps its own index.
				int buttonIndex = i;
				BuyButton[i].onClick.AddListener(() => {
					OnBuyClicked(buttonIndex);
				});
			}
		}
	}

	void OnBuyClicked(int index)
	{
		Debug.Log(index - 1);
	}

	void OnBackClicked()
	{
		AnimationManager.Instance.ExitShopBar(PowerUpManager.ShopIndex);
	}
}
