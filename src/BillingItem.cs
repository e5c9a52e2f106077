/*
 * Shows one in-app product and buys it. Purcase subscribes to the purchase-finished event and
 * starts the purchase. The handler unsubscribes first and reports the result. On success it adds
 * gold equal to the number in the product id, through EventManager when one exists and otherwise
 * straight into the saved GOLD preference.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using Texture = UnityEngine.Texture;

public class BillingItem : MonoBehaviour
{

    UM_InAppProduct _product;
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text priceText;
    [SerializeField]
    private Text description;
    [SerializeField]
    private Image itemImage;
    public static BillingItem itemToPurcase = null;

    bool m_productRequestFinished;

    public void InitProduct(UM_InAppProduct product)
    {
        _product = product;
        description.text = product.Description;
        nameText.text = product.DisplayName;
        priceText.text = product.LocalizedPrice;
        itemImage.sprite = product.Texture.ToSprite();
    }
    public void Purcase()
    {

        if (ShopManager.isConected == false)
        {
            // Without a store connection the tap does nothing and no handler is subscribed.
            return;
        }
        UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFlowFinishedAction;
        UM_InAppPurchaseManager.Client.Purchase(_product.id);
    }
    static int GetValue(UM_InAppProduct product)
    {
        // Keeps only the id's digits: an id "gold500" gives 500, while an id with no digits makes
        // int.Parse throw a FormatException.
        return int.Parse(new string(product.id.Where(char.IsDigit).ToArray()));
    }
    void OnPurchaseFlowFinishedAction(UM_PurchaseResult result)
    {
        UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnPurchaseFlowFinishedAction;
        UM_ExampleStatusBar.text = "Product " + result.product.id + (!result.isSuccess ? " purchase Failed" : " purchase Success");
        if (!result.isSuccess)
            return;
        if (GameEvents.EventManager.Instance != null)
        {
            GameEvents.EventManager.Instance.AddGold(GetValue(_product));
        }
        else
        {
            var gold = PlayerPrefs.GetInt("GOLD") + GetValue(_product);
            PlayerPrefs.SetInt("GOLD", gold);
        }
    }
}
