// Stand-in for the Ultimate Mobile in-app billing plug-in: every purchase finishes unpaid unless a test's own call pays for it.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UM_InAppProduct
{
    public string id, DisplayName, Description, LocalizedPrice;
    public Texture2D Texture;
}

public class UM_PurchaseResult
{
    public UM_InAppProduct product;
    public bool isSuccess;
}

public class UM_BillingConnectionResult
{
    public bool isSuccess;
}

public class UM_InAppPurchaseManager
{
    public static readonly UM_InAppPurchaseManager Client = new UM_InAppPurchaseManager();
    static readonly HashSet<string> paid = new HashSet<string>();

    public event Action<UM_BillingConnectionResult> OnServiceConnected;
    public event Action<UM_PurchaseResult> OnPurchaseFinished;

    // The store is always reachable; only payment is withheld.
    public void Connect()
    {
        if (OnServiceConnected != null) OnServiceConnected(new UM_BillingConnectionResult { isSuccess = true });
    }

    // Not part of the plug-in: a test pays for the next purchase of this product.
    public static void PayForTest(string productId) { paid.Add(productId); }

    public void Purchase(string productId)
    {
        var result = new UM_PurchaseResult { product = new UM_InAppProduct { id = productId }, isSuccess = paid.Remove(productId) };
        if (OnPurchaseFinished != null) OnPurchaseFinished(result);
    }
}

public static class UM_ExampleStatusBar
{
    static string status;
    public static string text { get { return status; } set { status = value; Debug.Log("[Billing] " + value); } }
}

public static class UM_TextureExtensions
{
    public static Sprite ToSprite(this Texture2D texture)
    {
        // A blank sprite named after the texture: the stand-in has no pixels.
        return new Sprite { name = texture.name };
    }
}
