// Stand-in for the Ultimate Mobile in-app billing plug-in: the game's products come from the list that ships with it
// (StreamingAssets/products.txt: id, name, description and price, tab-separated, one product a line); every purchase
// finishes unpaid unless a test's own call pays for it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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

    public static List<UM_InAppProduct> InAppProducts { get; private set; }

    // The store is always reachable; only payment is withheld. A product's icon is a blank texture named after it.
    public void Connect()
    {
        InAppProducts = File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, "products.txt")).Select(l => l.Split('\t'))
            .Select(f => new UM_InAppProduct { id = f[0], DisplayName = f[1], Description = f[2], LocalizedPrice = f[3], Texture = new Texture2D { name = f[0] } }).ToList();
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
