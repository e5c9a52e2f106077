using UnityEngine;

/// <summary>
/// The shop's connection to the billing client: BillingItem offers purchases only once it is
/// connected.
/// </summary>
public class ShopManager : MonoBehaviour
{
	public static bool isConected;

	private void Start()
	{
		UM_InAppPurchaseManager.Client.OnServiceConnected += result => isConected = result.isSuccess;
		UM_InAppPurchaseManager.Client.Connect();
	}
}
