using UnityEngine;

/// <summary>
/// The shop's connection to the billing client: BillingItem offers purchases only once it is
/// connected, and each of the shop's items then shows one of the game's products, in order.
/// </summary>
public class ShopManager : MonoBehaviour
{
	public static bool isConected;

	[SerializeField]
	BillingItem[] items;

	private void Start()
	{
		UM_InAppPurchaseManager.Client.OnServiceConnected += OnConnected;
		UM_InAppPurchaseManager.Client.Connect();
	}

	void OnConnected(UM_BillingConnectionResult result)
	{
		UM_InAppPurchaseManager.Client.OnServiceConnected -= OnConnected;
		isConected = result.isSuccess;
		for (int i = 0; i < items.Length && i < UM_InAppPurchaseManager.InAppProducts.Count; i++)
			items[i].InitProduct(UM_InAppPurchaseManager.InAppProducts[i]);
	}
}
