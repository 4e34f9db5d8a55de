/*
 * Runs the shop menu. It holds a fixed "buy gold" item paid with diamonds, plus one item for each
 * entry in MST_ChargeConst, all built under the same scroll content in Init. Each time the view is
 * enabled it recomputes the gold reward and resubscribes to the diamond count, which greys out the
 * buy gold button while diamonds are below GameConst.BuyGoldDiamondCost. The component's enabled
 * flag also works as a lock during a diamond purchase: close, escape and both buy actions are
 * ignored until BuyDiamond reports back.
 */
using System;
using System.Numerics;

using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using UnityEngine.EventSystems;

using UnityEngine.UI;

using UniRx;
using UniRx.Triggers;

using LitJson;

public class UiMenuShopView : BaseView
{
	/// <summary>
	/// The first this many children of Scroll/Items are shown only when Show is called with
	/// _isShopMenu true.
	/// </summary>
	private const int shopOnlyItemCount = 1;

	#region gold content
	private Button closeButton;
	//ショップのアイテム群
	private Transform itemsRoot;
	private Vector3 itemsRootInitialPosition;
	
	//gold buy button
	private Button buyGoldButton;
	//gold generate detail text
	private Text buyGoldDetailText;
	//diamond cost text
	private Text buyGoldCostText;
	//number of gold
	private BigInteger buyGoldCount = 0;
	#endregion

	#region 課金　ダイヤモンドアイテム
	//所持しているダイヤモンド数
	private IDisposable diamondObserver;

	//オートタップの残り時間
	private IDisposable autoTapRemainDuratinObserver;
	#endregion

	public Action callbackToGiftEvent;
	
	public override void Init()
	{
		#region Gold
		{
			itemsRoot = this.transform.FindChild("Scroll/Items");
		
			this.itemsRootInitialPosition = this.itemsRoot.position;
			
			this.buyGoldButton = this.transform.FindChild("Scroll/Items/BuyGold_101/Detail/Buy/Image").GetComponent<Button>();
			this.buyGoldDetailText =  this.transform.FindChild("Scroll/Items/BuyGold_101/Detail/Description/Text").GetComponent<Text>();
			this.buyGoldCostText =  this.transform.FindChild("Scroll/Items/BuyGold_101/Detail/Buy/Image/Value").GetComponent<Text>();
			
			Transform _chargeItemParent =  this.transform.FindChild("Scroll/Items");
			
			SingletonScriptableObject<MST_ChargeConst>.Instance.
				masterChargeList.ForEach(_chargeModel =>{
					ChargeUtility.CreateChargeMenuItem(_chargeModel, _chargeItemParent, OnBuyChargeButtonClick);
			});
		}

//		閉じるボタン
		{
			closeButton = this.transform.FindChild("CloseButton").GetComponent<Button>();
			closeButton.onClick.AddListener(() => {
				
				if(!enabled)
				{
					return;
				}
				
				this.Hide();
			});
	
			// The update trigger keeps firing while this component is disabled, so the enabled
			// check is what stops escape from closing the shop during a purchase.
			this.UpdateAsObservable()
			.Where(_ => Input.GetKey(KeyCode.Escape) && this.enabled)
			.Subscribe(_ =>
			{
				this.Hide();

			}).AddTo(this);
		}
		#endregion

		SetLocalText();
	}

	private void SetLocalText()
	{

//		Show gold button text
		LabelUtils.LabelFormat(buyGoldButton.transform.FindChild("Title").GetComponent<Text>(),
		"Shop_UseButton");
		
		LabelUtils.LabelFormat(this.transform.FindChild("Scroll/Items/BuyGold_101/Detail/Name/Text").GetComponent<Text>(),
		"Shop_MuchGoldTitle");
		
		//show gold generate text
		LabelUtils.LabelFormat(buyGoldDetailText,
		"Shop_MuchGoldDetail", LabelUtils.GetGoldDigitFormat(UiMenuUtility.GetBuyGoldRetrun(GamePlayContext.Instance.model)));
	}

	/// <summary>
	/// Runs on activation and also when OnExitPurchase sets enabled back to true, so the gold
	/// reward and the diamond binding are refreshed after each purchase.
	/// </summary>
	void OnEnable()
	{
		InitializeBindings();
	}

	private void InitializeBindings()
	{
		GamePlayModel _model = GamePlayContext.Instance.model;
		
		this.buyGoldCount = UiMenuUtility.GetBuyGoldRetrun(GamePlayContext.Instance.model);
		
		LabelUtils.LabelFormat(buyGoldDetailText,
		"Shop_MuchGoldDetail", LabelUtils.GetGoldDigitFormat(UiMenuUtility.GetBuyGoldRetrun(GamePlayContext.Instance.model)));
		
		// ダイヤモンド
		{
			// The previous subscription is disposed first so that repeated enables do not stack
			// diamond handlers.
			if (diamondObserver != null)
			{
				diamondObserver.Dispose();
			}
			
			diamondObserver = _model.diamond.AsObservable().Subscribe(_diamond => {
				
				// The button is clickable only while the diamonds owned are at least the gold
				// purchase cost.
				UiMenuUtility.SetEnabledButton(this.buyGoldButton, (GameConst.BuyGoldDiamondCost <= _diamond));

			}).AddTo(this);
		}
		// オートタップ残り時間
		{
			if(autoTapRemainDuratinObserver != null)
			{
				autoTapRemainDuratinObserver.Dispose();
			}
			
			//show goldcostText
			this.buyGoldCostText.text = LabelUtils.GetGoldDigitFormat(GameConst.BuyGoldDiamondCost);

			// Clearing first keeps a single click handler no matter how many times the view is
			// enabled.
			this.buyGoldButton.onClick.RemoveAllListeners();
			this.buyGoldButton.onClick.AddListener(OnBuyGoldButtonClick);
		}
	}
	
	private void OnBuyGoldButtonClick()
	{
		if(!enabled)
		{
			return;
		}
		
		// Gold is added only inside the callback given to UseDiamond, using the amount fixed at
		// enable time.
		GamePlayContext.Instance.service.UseDiamond(GameConst.BuyGoldDiamondCost, () => {
			
			GamePlayContext.Instance.model.gold.Value += this.buyGoldCount;
		});
	}
	
	private void OnBuyChargeButtonClick(ChargeModel _chargeModel)
	{
		if(!enabled)
		{
			return;
		}
		
		// Locks the shop until BuyDiamond calls OnExitPurchase. The lock is released whether or
		// not the purchase completed, since _isComplete is not checked.
		enabled = false;
		
		GamePlayContext.Instance.service.BuyDiamond(_chargeModel, OnExitPurchase);
	}
	
	private void OnExitPurchase(bool _isComplete)
	{
		enabled = true;
	}
	
	private void SetShopMenu(bool _isShopMenu)
	{
		Transform _itemRoot = this.transform.FindChild("Scroll/Items").transform;
		
		for(int i = 0; i < shopOnlyItemCount; ++i)
		{
			// Children are switched by index, so the shop-only items must be the first children of
			// Scroll/Items.
			_itemRoot.GetChild(i).gameObject.SetActive(_isShopMenu);
		}
	}
	
	public void Show(bool _isShopMenu)
	{
		RootContext.Instance.view.SetEscapeEvent(CloseShopMenu);

		SoundManager.Instance.PlaySE("SE_Yes");

		GamePlayContext.Instance.view.SetTimeScaleState(TimeScaleState.Stop);
		
		SetShopMenu(_isShopMenu);
		this.gameObject.SetActive(true);

		this.itemsRoot.position = this.itemsRootInitialPosition;
		
		RootContext.Instance.GoogleAnalyticsLogScreenToPopup(PopupType.ShopMenu);
	}
	
	public void Hide(bool _isHideAll = false)
	{
		if(!_isHideAll)
		{
			RootContext.Instance.view.ClearEscapeEvent(false);
			
			SoundManager.Instance.PlaySE("SE_No");
		}
			
		// Time resumes and callbackToGiftEvent runs even when _isHideAll is true; only the escape
		// handler and the sound are skipped.
		GamePlayContext.Instance.view.SetTimeScaleState(TimeScaleState.Start);
		
		this.gameObject.SetActive(false);
			
		if(callbackToGiftEvent != null)
		{
			callbackToGiftEvent();
		}
	}

	private void CloseShopMenu()
	{
		this.Hide();
	}
}
