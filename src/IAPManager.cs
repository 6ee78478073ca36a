using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Singleton over the store. It registers the crystal packs of ConfigurationProperties.IAP_ALL;
/// the store answers on a later frame through the IStoreListener methods below.
/// </summary>
public class IAPManager : IStoreListener
{
	private static IAPManager m_Instance = null;

	private IStoreController m_StoreController = null;

	private IAPManager()
	{
	}

	public static IAPManager Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new IAPManager();
			}

			return m_Instance;
		}
	}

	public void Initialize()
	{
		ConfigurationBuilder builder = ConfigurationBuilder.Instance();
		foreach (IAPCurrencyProduct product in ConfigurationProperties.IAP_ALL)
		{
			builder.AddProduct(product.GetProductId(), ProductType.Consumable);
		}
		UnityPurchasing.Initialize(this, builder);
	}

	public bool IsInitialized()
	{
		return m_StoreController != null;
	}

	public ProductMetadata GetProductMetadata(string productId)
	{
		return m_StoreController.products.WithID(productId).metadata;
	}

	/// <summary>
	/// True when the purchase has started; its result arrives later, in ProcessPurchase or
	/// OnPurchaseFailed.
	/// </summary>
	public bool BuyConsumable(string productId)
	{
		m_StoreController.InitiatePurchase(m_StoreController.products.WithID(productId));
		return true;
	}

	public void OnInitialized(IStoreController controller)
	{
		m_StoreController = controller;
	}

	/// <summary>
	/// Credits the pack's crystals; the pack number in the analytics event is its slot, 1 to 6.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		string productId = args.purchasedProduct.definition.id;

		IAPCurrencyProduct[] packs = ConfigurationProperties.IAP_ALL;
		for (int i = 0; i < packs.Length; i++)
		{
			if (packs[i].GetProductId() == productId)
			{
				PlayerStats.Instance.Crystals += packs[i].GetCurrencyAmount();
				AnalyticsHelper.Instance.CrystalsPackBought(i + 1);
			}
		}

		CommonUIController.Instance.HideWIPWindow();
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		CommonUIController.Instance.HideWIPWindow();
		CommonUIController.Instance.ShowPurchaseFailureWindow(reason);
	}
}
