// Stand-in for Unity IAP (UnityEngine.Purchasing) and its CompleteProject.Purchaser script, the billing service:
// it has no store product data and answers every purchase unpaid; only a test's own call may approve one.
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace UnityEngine.Purchasing
{
	public class ProductMetadata
	{
		public string localizedPriceString { get; internal set; }
		public string localizedDescription { get; internal set; }
	}

	public class Product
	{
		public ProductMetadata metadata { get; internal set; }
	}
}

namespace CompleteProject
{
	public class Purchaser : MonoBehaviour
	{
		internal static bool approveNext;

		// For tests only: the next BuyProductID answers paid.
		public static void ApproveNextPurchaseForTest() { approveNext = true; }

		public Product GetProductData(string _productId) { return null; }

		public void BuyProductID(string _productId, Action<bool> _onFinished)
		{
			bool paid = approveNext;
			approveNext = false;
			Debug.Log("Purchaser: " + _productId + (paid ? " paid" : " not paid"));
			if (_onFinished != null) _onFinished(paid);
		}

		public void RestorePurchases(Action<string> _onRestored) { Debug.Log("Purchaser: nothing to restore"); }
	}
}
