/*
 * Static helpers for the menu views. One switches a button's clickability and its tint together,
 * and the other computes the gold given by the diamond purchase.
 */
using System.Numerics;

using UnityEngine;
using UnityEngine.UI;

using LitJson;

public class UiMenuUtility
{
	private static readonly Color EnableButtonColor = new Color(1f,1f,1f);
	private static readonly Color DisableButtonColor = new Color(0.5f,0.5f,0.5f);

	public static void SetEnabledButton(Button _button, bool _enabled)
	{
		// Disabling the Button component stops clicks, and the Image on the same object is tinted
		// half-brightness grey. The object must carry an Image.
		_button.enabled = _enabled;
		_button.gameObject.GetComponent<Image>().color = (_enabled) ? EnableButtonColor : DisableButtonColor;
	}
	
	/// <summary>
	/// get buy gold
	/// get gold -> resident tax revenue * 10, at least 100000
	/// </summary>
	public static BigInteger GetBuyGoldRetrun(GamePlayModel _model)
	{
		// Total tax revenue is multiplied by GameConst.BuyGoldTaxRevenueFactor and raised to at
		// least GameConst.BuyGoldMinValue. For example, with a factor of 10 and a floor of 100000,
		// a revenue of 5000 gives 50000, which is below the floor, so 100000 is returned.
		BigInteger _buyGold = ResidentModelUtils.GetTotalTaxRevenue() * GameConst.BuyGoldTaxRevenueFactor;
		
		if(_buyGold < GameConst.BuyGoldMinValue)
		{
			return GameConst.BuyGoldMinValue;
		}
		
		return _buyGold;
	}
}
