using Billing;
using UnityEngine;

/// <summary>
/// Sells the consumables through the billing store. Product 0 refills the lives to the maximum;
/// products 1 to 15 are power-ups packed as type * 5 + tier + 1, as PowerUpManager builds them.
/// Nothing is granted unless the store reports the payment as made.
/// </summary>
public class InAppPurchaseManager : MonoBehaviour
{
    private static InAppPurchaseManager instance = null;

    public static InAppPurchaseManager Instance
    {
        get
        {
            if (instance == null)
            {
                Debug.Log("Generate new InAppPurchaseManager");
                instance = new GameObject("InAppPurchaseManager").AddComponent<InAppPurchaseManager>();
            }

            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    public void BuyConsumable(int product)
    {
        BillingStore.RequestPayment("consumable_" + product, (bool paid) =>
        {
            if (paid)
            {
                GrantConsumable(product);
            }
        });
    }

    private void GrantConsumable(int product)
    {
        if (product == 0)
        {
            LiveManager.Instance.GetMaxLive();
        }
        else
        {
            PowerUpManager.Instance.AddPowerUp((product - 1) / 5, (product - 1) % 5);
            AudioManager.Instance.PlayPurchase();
        }
    }
}
