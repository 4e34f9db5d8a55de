/*
 * Displays one purchasable charge in the shop: Init finds the row's text and button children,
 * disables the button and localizes the title. SetBindings then fills price and description from
 * the purchaser's product data and connects the buy button to the given callback. The model and
 * callback are stored so that OnEnable can bind them again.
 */
using UnityEngine;
using UnityEngine.UI;
using CompleteProject;
using UnityEngine.Purchasing;
using System;

/// <summary>
/// View化ハンドラー
/// </summary>
public class ChargeHandler : BaseView
{
	private Text detailText;
	private Button button;
	private Text costText;

	private ChargeModel charge;
	private System.Action<bool> callback;
	private Action<ChargeModel> onClick;

	/// <summary>
	/// 初期化処理
	/// </summary>
	public override void Init() {
		this.detailText = this.transform.FindChild("Detail/Description/Text").GetComponent<Text>();
		this.button = this.transform.FindChild("Detail/Buy/Image").GetComponent<Button>();
		this.costText = this.transform.transform.FindChild("Detail/Buy/Image/Text").GetComponent<Text>();

        // Stays off until SetBindings attaches a listener, so clicks before binding do nothing.
        this.button.enabled = false;

        this.SetLocalText();
    }

    private void SetLocalText()
    {
        var titleText = this.transform.FindChild("Detail/Name/Text").GetComponent<Text>();
        LabelUtils.LabelFormat(titleText, "Shop_ChageTitle");
    }

    public void OnEnable() {
        // Skipped until SetBindings has run once; after that, product data is read again on every
        // enable.
        if (this.charge != null) {
            SetBindings(this.charge, this.onClick);
        }
    }

    public void SetBindings(ChargeModel _chargeModel, Action<ChargeModel> _onClick)
    {
        var purchaser = GamePlayContext.Instance.gameObject.GetComponent<Purchaser>();

        this.charge = _chargeModel;
        this.onClick = _onClick;

        // 価格情報表示
        Product product = purchaser.GetProductData(this.charge.productId);
        // When no product data is found, both texts keep their previous contents.
        if (product != null)
        {
            this.costText.text = product.metadata.localizedPriceString;
            this.detailText.text = product.metadata.localizedDescription;
        }

        // 購入ボタンイベント
        this.button.onClick.RemoveAllListeners();
        // The line above clears the old listeners first, so repeated binding, such as from
        // OnEnable, leaves exactly one purchase callback.
        this.button.onClick.AddListener(() =>
        {

            _onClick.Invoke(this.charge);
            SoundManager.Instance.PlaySE("SE_Yes");

        });

        this.button.enabled = true;
    }
}
