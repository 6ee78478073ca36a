// Stands in for Unity IAP (UnityEngine.Purchasing): a store that knows the products registered with it, answers on the next frame and declines every purchase unless a test approves one.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Unity IAP also has NonConsumable and Subscription; this stub has only Consumable.
	/// </summary>
	public enum ProductType { Consumable }

	public enum PurchaseProcessingResult { Complete }

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ExistingPurchasePending,
		ProductUnavailable,
		SignatureInvalid,
		UserCancelled,
		PaymentDeclined
	}

	/// <summary>
	/// Unlike Unity IAP's IStoreListener, this one has no OnInitializeFailed, so initialization
	/// here never reports a failure.
	/// </summary>
	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public class ProductDefinition
	{
		public readonly string id;

		public ProductDefinition(string id)
		{
			this.id = id;
		}
	}

	public class ProductMetadata
	{
		public readonly string localizedPriceString;

		public ProductMetadata(string localizedPriceString)
		{
			this.localizedPriceString = localizedPriceString;
		}
	}

	public class Product
	{
		public readonly ProductDefinition definition;
		public readonly ProductMetadata metadata;

		public Product(ProductDefinition definition, ProductMetadata metadata)
		{
			this.definition = definition;
			this.metadata = metadata;
		}
	}

	public class ProductCollection
	{
		public readonly Product[] all;

		public ProductCollection(Product[] all)
		{
			this.all = all;
		}

		public Product WithID(string id)
		{
			return Array.Find(all, product => product.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public readonly Product purchasedProduct;

		public PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();

		/// <summary>
		/// Unity IAP's Instance takes a purchasing module; this one takes none.
		/// </summary>
		public static ConfigurationBuilder Instance()
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			// The type argument is ignored here, while Unity IAP's ProductDefinition also keeps
			// the product type.
			m_Products.Add(new ProductDefinition(id));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		static bool s_ApproveNextPurchase;

		/// <summary>The next purchase completes instead of being declined.</summary>
		public static void ApproveNextPurchase()
		{
			s_ApproveNextPurchase = true;
		}

		/// <summary>
		/// Answers on the next frame. The products get placeholder prices in the order they were
		/// added: $0.99, $1.99, $2.99 and so on.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			List<Product> products = new List<Product>();
			foreach (ProductDefinition definition in builder.m_Products)
			{
				string price = string.Format("${0}.99", products.Count);
				products.Add(new Product(definition, new ProductMetadata(price)));
			}

			EngineHost.RunNextFrame(() => listener.OnInitialized(new Store(listener, new ProductCollection(products.ToArray()))));
		}

		class Store : IStoreController
		{
			readonly IStoreListener m_Listener;

			public Store(IStoreListener listener, ProductCollection products)
			{
				m_Listener = listener;
				this.products = products;
			}

			public ProductCollection products { get; }

			/// <summary>The answer comes on the next frame, as from a real store.</summary>
			public void InitiatePurchase(Product product)
			{
				bool approved = s_ApproveNextPurchase;
				s_ApproveNextPurchase = false;
				Debug.Log(string.Format("Store: purchase of {0} {1}", product.definition.id, approved ? "approved" : "declined"));

				EngineHost.RunNextFrame(() =>
				{
					if (approved)
						m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
					else
						m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				});
			}
		}
	}
}
