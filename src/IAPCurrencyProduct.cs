using UnityEngine;

/// <summary>
/// A consumable store product that grants an amount of crystals.
/// </summary>
public class IAPCurrencyProduct : IAPProduct {
	public IAPCurrencyProduct(string productId, int amount) : base(ProductType.CURRENCY, productId, amount, true) {
	}
}
