/*
 * Asks the Purchaser component on the GamePlayContext object to restore earlier purchases, and
 * logs each product id its callback reports.
 */
using CompleteProject;
using UnityEngine;

/// <summary>
/// 課金のサービス。
/// </summary>
public class PurchaseService
{
	/// <summary>
	/// 前回終わらなかった購入を復元する
	/// </summary>
	public void PrevPurchase()
	{
		GamePlayContext.Instance.GetComponent<Purchaser>().RestorePurchases(_productId =>
		{
			Debug.Log("PrevPurchase: " + _productId);
		});
	}
}
