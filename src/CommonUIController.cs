/*
 * Runs the shared modal windows: the crystals shop, work-in-progress, not-enough-crystals and
 * purchase failure windows. One scene instance is found lazily through Instance. Start wires the
 * six shop buy buttons. Every show and hide goes through helpers that toggle the window and tell
 * WindowManager. A buy press reads the pack index from the item's name, asks IAPManager for the
 * consumable, and closes the shop.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System;

public class CommonUIController : MonoBehaviour 
{
	// Singleton
    private static CommonUIController m_Instance = null;

	public GameObject m_CrystalsShopWindow = null;
	public GameObject m_WIPWindow = null;
	public GameObject m_NotEnoughCrystalsWindow = null;
	public GameObject m_PurchaseFailureWindow = null;
	
	public static CommonUIController Instance
	{
		get
        {
            // Lazy initialization
            if (m_Instance == null)
            {
                // If none exists the result stays null and the search is repeated on the next
                // access.
                m_Instance = FindObjectOfType<CommonUIController>();
            }
            
            return m_Instance;
		}
	}

	void Start()
	{
		SetupCrystalsShopActions();
	}
	
	public void ShowCrystalsShopWindow()
	{
		// Only one modal at a time: a request while another modal is open is ignored.
		if (WindowManager.Instance.GetActiveModalWindow() != null)
		{
			return;
		}
		
		// During gameplay the shop opens only while the field logic is waiting for the player's
		// move.
		if (AppStateController.Instance.CurrentState() == AppStateController.State.ST_GAMEPLAY &&
			Match3.Instance.GameFieldLogic.CurrentState != GameFieldLogic.LogicState.ST_WAIT_PLAYER_ACTION)
		{
			return;
		}
		
		if (IAPManager.Instance.IsInitialized())
		{
			ShowModalWindow(m_CrystalsShopWindow);
			UpdateCrystalsShopData();
			AnalyticsHelper.Instance.CrystalsShopOpened();
		}
		else
		{
			// Without an initialized store the shop cannot show prices, so the not-initialized
			// failure text is shown instead.
			ShowPurchaseFailureWindow();
		}
	}
	
	public void HideCrystalsShopWindow()
	{
		HideModalWindow(m_CrystalsShopWindow);
	}
	
	public void OpenWIPWindow()
	{
		ShowModalWindow(m_WIPWindow);
	}

	public void HideWIPWindow()
	{
		HideModalWindow(m_WIPWindow);
	}
	
	public void ShowNotEnoughCrystalsWindow()
	{
		ShowModalWindow(m_NotEnoughCrystalsWindow);
	}

	public void HideNotEnoughCrystalsWindow()
	{
		HideModalWindow(m_NotEnoughCrystalsWindow);
	}

	public void ShowPurchaseFailureWindow(PurchaseFailureReason reason)
	{
		if (m_PurchaseFailureWindow != null)
		{
			Transform descriptionTransform = m_PurchaseFailureWindow.transform.FindChild(@"Description");
			if (descriptionTransform != null)
			{
				GameObject descriptionObject = descriptionTransform.gameObject;
				Text descriptionText = descriptionObject.GetComponent<Text>();

				descriptionText.text = GetPurchaseFailureDescription(reason);
			}
		}
		// Shown even if the Description child is missing; a null window is ignored by
		// ShowModalWindow.
		ShowModalWindow(m_PurchaseFailureWindow);
	}

	public void ShowPurchaseFailureWindow()
	{
		if (m_PurchaseFailureWindow != null)
		{
			Transform descriptionTransform = m_PurchaseFailureWindow.transform.FindChild(@"Description");
			string text = SmartLocalization.LanguageManager.Instance.GetTextValue("PURCHASE_FAILURE_NOT_INITIALIZED");
			if (descriptionTransform != null)
			{
				GameObject descriptionObject = descriptionTransform.gameObject;
				Text descriptionText = descriptionObject.GetComponent<Text>();

				
				descriptionText.text = text;
			}
		}
		ShowModalWindow(m_PurchaseFailureWindow);
	}

	public void HidePurchaseFailureWindow()
	{
		HideModalWindow(m_PurchaseFailureWindow);
	}
	
	/// <summary>
	/// The window is activated before WindowManager is notified.
	/// </summary>
	private void ShowModalWindow(GameObject go)
	{
		if (go != null)
		{
			go.SetActive(true);
			WindowManager.Instance.OnModalWindowShow(go, true);
		}
	}
	
	private void UpdateCrystalsShopData()
	{
		// Expects children named "Item 1" to "Item 6" under this path; a missing child throws a
		// NullReferenceException.
		Transform itemsHolderTransform = m_CrystalsShopWindow.transform.FindChild(@"CrystalsPanel/ScrollView/Items");
		GameObject itemsHolder = itemsHolderTransform.gameObject;
		Text text = null;
		int val = 0;
		string sVal;
		for (int i = 1; i <= 6; i++)
		{
			val = GetCrystalsPackValue(i);
			string name = "Item " + i;
			GameObject theItem = itemsHolder.transform.FindChild(name).gameObject;
			GameObject itemBottom = theItem.transform.FindChild(@"CrystalsCountValue").gameObject;
			text = itemBottom.GetComponent<Text>();
			sVal = val.ToString();
			text.text = sVal;
		}
		// Prices are filled after the amounts, from the store's localized metadata.
		SetupCrystalsShopIAPPrices();
	}
	
	private void SetupCrystalsShopIAPPrices()
	{
		Transform itemsHolderTransform = m_CrystalsShopWindow.transform.FindChild(@"CrystalsPanel/ScrollView/Items");
		GameObject itemsHolder = itemsHolderTransform.gameObject;
		try
		{
			int itemIndex = 1;
			foreach(IAPCurrencyProduct product in ConfigurationProperties.IAP_ALL)
			{
				ProductMetadata metadata = IAPManager.Instance.GetProductMetadata(product.GetProductId());
				if (metadata != null)
				{
					string name = "Item " + itemIndex;
					GameObject theItem = itemsHolder.transform.FindChild(name).gameObject;
					GameObject itemBottom = theItem.transform.FindChild(@"BuyButton/Text").gameObject;
					Text priceContainerText = itemBottom.GetComponent<Text>();
					priceContainerText.text = metadata.localizedPriceString;
				}
				// The index advances even without metadata, so items stay aligned with IAP_ALL;
				// that item's price text keeps its old value. An exception skips the remaining
				// items.
				++itemIndex;
			}
		}
		catch(Exception)
		{
		}
	}
	
	private void HideModalWindow(GameObject go)
	{
		if (go != null)
		{
			go.SetActive(false);
			WindowManager.Instance.OnModalWindowHide(go);
		}
	}
	
	private void SetupCrystalsShopActions()
	{
		Transform itemsHolderTransform = m_CrystalsShopWindow.transform.FindChild(@"CrystalsPanel/ScrollView/Items");
		GameObject itemsHolder = itemsHolderTransform.gameObject;
		for (int i = 1; i <= 6; i++)
		{
			string name = "Item " + i;
			GameObject item = itemsHolder.transform.FindChild(name).gameObject;
			GameObject itemBottom = item.transform.FindChild(@"BuyButton").gameObject;
			Button button = itemBottom.GetComponent<Button>();
			// item is declared inside the loop, so each listener captures its own item.
			button.onClick.AddListener(() => { CrystalsShopBuyPackButtonPressed(item); } );
		}
	}
	
	private void CrystalsShopBuyPackButtonPressed(GameObject item)
	{
		int idx = -1;
		// With no arguments Split cuts on whitespace: "Item 3" gives "Item", which fails to parse,
		// then 3. If nothing parses, idx ends at 0 and no purchase is made.
		string[] parts = item.name.Split();
		foreach(string part in parts)
		{
			if (int.TryParse(part, out idx))
			{
				break;
			}
		}
		Debug.LogFormat("ShopBuyMoneyPackButtonPressed name = {0} id = {1}", item.name, idx);
		try
		{
			if (idx > 0 && idx <= 6)
			{
				// Pack numbers 1 to 6 map to IAP_ALL[0] to IAP_ALL[5].
				if (IAPManager.Instance.BuyConsumable(ConfigurationProperties.IAP_ALL[idx-1].GetProductId())) // 0..5
				{
					OpenWIPWindow();
				}
			}
		}
		catch(Exception)
		{
		}
		
		// The shop closes whatever the purchase outcome.
		HideCrystalsShopWindow();
	}

	/// <summary>
	/// These amounts repeat those given to the IAP_ALL products; any other index gives 0.
	/// </summary>
	private int GetCrystalsPackValue(int idx)
	{
		int ret = 0;
		switch (idx)
		{
		case 1:
			ret = 50;
			break;
		case 2:
			ret = 105;
			break;
		case 3:
			ret = 165;
			break;
		case 4:
			ret = 287;
			break;
		case 5:
			ret = 600;
			break;
		case 6:
			ret = 1250;
			break;
		default:
			ret = 0;
			break;
		}
		return ret;
	}

	private string GetPurchaseFailureDescription(PurchaseFailureReason reason)
	{
		// Reasons not listed below keep this fallback localization key.
		string str = "PURCHASE_FAILURE_UNKNOWN";
		switch (reason)
		{
		case PurchaseFailureReason.ExistingPurchasePending:
			str = "PURCHASE_FAILURE_EXISTING_PURCHASE_PENDING";
			break;

		case PurchaseFailureReason.PaymentDeclined:
			str = "PURCHASE_FAILURE_PAYMENT_DECLINED";
			break;

		case PurchaseFailureReason.ProductUnavailable:
			str = "PURCHASE_FAILURE_PRODUCT_UNAVAILABLE";
			break;

		case PurchaseFailureReason.PurchasingUnavailable:
			str = "PURCHASE_FAILURE_PURCHASING_UNAVAILABLE";
			break;

		case PurchaseFailureReason.SignatureInvalid:
			str = "PURCHASE_FAILURE_SIGNATURE_INVALID";
			break;

		case PurchaseFailureReason.UserCancelled:
			str = "PURCHASE_FAILURE_USER_CANCELLED";
			break;
		}

		string desc = SmartLocalization.LanguageManager.Instance.GetTextValue(str);
		return desc;
	}

}
