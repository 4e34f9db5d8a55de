/*
 * Hands out the bonus box's rewards. The Box child is hidden at wake and shown with a reward type
 * by OpenBonusBox. Each reward method then changes the shared GamePlayModel, either through
 * GamePlayContext's service or directly. Diamond-priced rewards go through ConfirmDiamond. It
 * shows a two-button alert; on confirm it either spends diamonds through UseDiamond and runs the
 * purchase action, or, when diamonds are short, offers the shop instead.
 */
using System;
using System.Numerics;
using UnityEngine;

/// <summary>
/// ボーナスボックスの報酬。ボックス(Box)はギフトイベントが来ない時に出て、BonusBoxHandler.timeCountdown秒で去る。
/// </summary>
public class BonusUiView : MonoBehaviour
{
	public static BonusUiView Instance { get; private set; }

	private BonusBoxHandler box;

	private static GamePlayModel Model
	{
		get { return GamePlayContext.Instance.model; }
	}

	void Awake()
	{
		Instance = this;
		// Expects a child named Box carrying a BonusBoxHandler; it starts hidden so it appears
		// only when OpenBonusBox activates it.
		box = transform.FindChild("Box").GetComponent<BonusBoxHandler>();
		box.gameObject.SetActive(false);
	}

	/// <summary>
	/// ボックスを出す(出ている間は出さない)
	/// </summary>
	public void OpenBonusBox(BonusType _bonusType)
	{
		// A request while a box is showing is dropped, not queued, so the visible box keeps its
		// reward type.
		if (box.IsActive())
		{
			return;
		}
		box.gameObject.SetActive(true);
		box.InitBonusType(_bonusType);
	}

	/// <summary>
	/// 少しのゴールド(税収、最低でもゴールド購入の1/BuyGoldTaxRevenueFactor)。コインがHUDへ飛ぶ
	/// </summary>
	public void GetBonusGold()
	{
		// The reward is the shop's gold-purchase return divided by BuyGoldTaxRevenueFactor; e.g. a
		// return of 1000 with factor 10 credits 100. Gold is credited at once, and the coin object
		// is only the flight to the HUD gold counter.
		GamePlayContext.Instance.service.AddGold(UiMenuUtility.GetBuyGoldRetrun(Model) / GameConst.BuyGoldTaxRevenueFactor);
		GameObject _coin = new GameObject("Gold");
		_coin.transform.SetParent(transform, false);
		_coin.transform.position = box.transform.position;
		GoldMotionHandler _motion = _coin.AddComponent<GoldMotionHandler>();
		_motion.SetTargetPoint(transform.parent.FindChild("GameCanvas/Status/Gold"));
		_motion.NotifyMove();
	}

	/// <summary>
	/// 建設中の建物がすぐ完成する
	/// </summary>
	public void GetConstructSpeedUp()
	{
		GamePlayContext.Instance.service.CompleteConstructions();
	}

	/// <summary>
	/// ダイヤでゴールド(ショップのゴールド購入と同じ)
	/// </summary>
	public void OpenGoldPopup()
	{
		// The amount is computed when the popup opens and captured by the lambda, so confirming
		// later grants that figure. It is added straight to model.gold, so cumulativeGoldCount
		// does not grow as it does through AddGold.
		BigInteger _gold = UiMenuUtility.GetBuyGoldRetrun(Model);
		ConfirmDiamond(LabelUtils.GetLocalTextSet("Bonus_BuyGold", LabelUtils.GetGoldDigitFormat(_gold), GameConst.BuyGoldDiamondCost).text,
			GameConst.BuyGoldDiamondCost, () => Model.gold.Value += _gold);
	}

	/// <summary>
	/// ダイヤでオートタップ(PayConstantTime秒)
	/// </summary>
	public void OpenAutoTapPopup()
	{
		ConfirmDiamond(LabelUtils.GetLocalTextSet("Bonus_AutoTap", GameConst.PayConstantTime, GameConst.AutoTapDiamondCost).text,
			GameConst.AutoTapDiamondCost, () => Model.autoTapRemainDuration.Value += GameConst.PayConstantTime);
	}

	/// <summary>
	/// フィーバー: 住民がFeverTimeIncrementResidentCount人増える
	/// </summary>
	public void GetFeverTime()
	{
		GamePlayContext.Instance.service.AddResidents(GameConst.FeverTimeIncrementResidentCount);
	}

	// ダイヤで買うか確かめる。足りなければショップへ
	private static void ConfirmDiamond(string _message, int _cost, Action _onBuy)
	{
		AlertUiView.Instance.SetAlertMessage(AlertPopupType.TwoButtonAlert, _message, null,
			LabelUtils.GetLocalTextSet("Button_Cancel").text, LabelUtils.GetLocalTextSet("Button_Confirm").text, null, () =>
		{
			// Checked here to choose between buying and the shop offer; UseDiamond checks the
			// balance again before spending.
			if (Model.diamond.Value < _cost)
			{
				AlertUiView.Instance.SetAlertMessage(AlertPopupType.TwoButtonAlert, LabelUtils.GetLocalTextSet("Alert_DiamondNotEnough").text, null,
					LabelUtils.GetLocalTextSet("Button_Cancel").text, LabelUtils.GetLocalTextSet("GiftEvent_GotoStore").text,
					null, () => GamePlayContext.Instance.uiView.menuShop.Show(true));
				return;
			}
			GamePlayContext.Instance.service.UseDiamond(_cost, _onBuy);
		});
	}
}
