// Stands in for the in-app billing service (the store's purchases) behind the game's IAPManager.
using System.Collections.Generic;
using UnityEngine;

public class IAPManager : Singleton<IAPManager>
{
    private static readonly string[] Prices = { "1,99 €", "2,99 €", "4,99 €", "0,99 €", "2,99 €", "4,99 €", "8,99 €", "19,99 €", "29,99 €" };

    private Dictionary<IAPProducts, List<System.Action>> _onPurchase = new Dictionary<IAPProducts, List<System.Action>>();
    private List<IAPProducts> _paid = new List<IAPProducts>();

    public void AddOnPurchaseFunction(IAPProducts product, System.Action function)
    {
        if (!_onPurchase.ContainsKey(product))
            _onPurchase[product] = new List<System.Action>();
        _onPurchase[product].Add(function);
    }

    public string GetProductPrice(IAPProducts product)
    {
        return Prices[(int)product];
    }

    // Nothing is ever paid here: a product is only delivered if a test paid it with MarkPaidForTest
    public void BuyProduct(IAPProducts product)
    {
        if (!_paid.Remove(product))
        {
            Debug.Log("Purchase not completed: " + product);
            return;
        }

        List<System.Action> functions;
        if (!_onPurchase.TryGetValue(product, out functions))
            return;

        for (int i = 0; i < functions.Count; i++)
        {
            // a function of a screen destroyed since it registered
            if (functions[i].Target is Object owner && owner == null)
                continue;
            functions[i]();
        }
    }

    // Records one payment of the product, for tests only; it delivers nothing
    public void MarkPaidForTest(IAPProducts product)
    {
        _paid.Add(product);
    }
}
