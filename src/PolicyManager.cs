/*
 * Builds the policy list once at Awake. It loads thumbnails and button icons from Resources and
 * instantiates one item per entry under the scroll content: no-policy first, then each master
 * policy in order, then new city. The window is then hidden. Opening stops time and taps,
 * registers close as the escape action and marks items for refresh in LateUpdate; closing reverses
 * these. OpenPolicyTitle shows the title of selectedPolicyType, or the no-policy title when none
 * matches.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 開発方針のポップアップ(PolicyCanvas/Window)。方針なし・MST_PolicyConstの方針・新しい街の項目を並べる。
/// 開いている間は時間を止めてタップできない。選択中の方針名はHUD(GameCanvas/PolicyTitle/Text)に出す。
/// </summary>
public class PolicyManager : MonoBehaviour
{
	// 新しい街の項目のサムネイル
	public const int NewCityThumbnailId = 99;
	// ボタンの画像 1: 選択できる、2: 解放できる、3: ロック中
	private const int ButtonIconCount = 3;

	public static PolicyManager Instance { get; private set; }

	/// <summary>
	/// Thumbnails are keyed 0 for no policy, policyId for each policy and NewCityThumbnailId for
	/// new city; button icons are keyed 1 to ButtonIconCount.
	/// </summary>
	public Dictionary<int, Sprite> policyThumbnailRCS = new Dictionary<int, Sprite>();
	public Dictionary<int, Sprite> policyButtonIconRC = new Dictionary<int, Sprite>();

	private GameObject window;
	private Text policyTitleText;
	private List<PolicyItemHandler> items = new List<PolicyItemHandler>();
	// 開いたフレームの終わりに項目を更新する(項目のStartの後)
	private bool isRefreshItems;

	void Awake()
	{
		Instance = this;
		window = transform.FindChild("Window").gameObject;
		window.transform.FindChild("CloseButton").GetComponent<Button>().onClick.AddListener(OnClickCloseButton);
		policyTitleText = transform.parent.FindChild("GameCanvas/PolicyTitle/Text").GetComponent<Text>();

		policyThumbnailRCS[0] = Resources.Load<Sprite>("Menu/Policy/Thumbnail_0");
		policyThumbnailRCS[NewCityThumbnailId] = Resources.Load<Sprite>("Menu/Policy/Thumbnail_" + NewCityThumbnailId);
		for (int i = 1; i <= ButtonIconCount; i++)
		{
			policyButtonIconRC[i] = Resources.Load<Sprite>("Menu/Policy/ButtonIcon_" + i);
		}

		GameObject _itemRC = Resources.Load("Menu/Policy/PolicyItem") as GameObject;
		Transform _content = window.transform.FindChild("ScrollView/Content");
		CreateItem(_itemRC, _content, "NoPolicy", PolicyItemType.NoPolicy, null);
		MST_PolicyConst.Instance.masterPolicyData.ForEach(_policy =>
		{
			policyThumbnailRCS[_policy.policyId] = Resources.Load<Sprite>("Menu/Policy/Thumbnail_" + _policy.policyId);
			CreateItem(_itemRC, _content, "Policy_" + _policy.policyId, PolicyItemType.Policy, _policy);
		});
		CreateItem(_itemRC, _content, "NewCity", PolicyItemType.PolicyWithNewCity, null);

		window.SetActive(false);
		OpenPolicyTitle();
	}

	private void CreateItem(GameObject _itemRC, Transform _content, string _name, PolicyItemType _type, PolicyModel _policy)
	{
		GameObject _item = Instantiate(_itemRC);
		_item.name = _name;
		_item.transform.SetParent(_content, false);
		PolicyItemHandler _handler = _item.GetComponent<PolicyItemHandler>();
		// The detail button is wired before SetPolicyItemData fills the item.
		_item.transform.FindChild("DetailButton").GetComponent<Button>().onClick.AddListener(_handler.OnClickDetailButton);
		_handler.SetPolicyItemData(_type, _policy);
		items.Add(_handler);
	}

	void LateUpdate()
	{
		if (isRefreshItems)
		{
			// Cleared first so the refresh runs once per opening.
			isRefreshItems = false;
			items.ForEach(_item => _item.InitPolicyItemInfo());
		}
	}

	public void OnClickOpenPolicy()
	{
		RootContext.Instance.view.SetEscapeEvent(OnClickCloseButton);
		SoundManager.Instance.PlaySE("SE_Yes");
		// Time stop and tap off are undone in the same order by OnClickCloseButton.
		GamePlayContext.Instance.view.SetTimeScaleState(TimeScaleState.Stop);
		GamePlayContext.Instance.view.SetTapSwitch(TapState.TapOff);
		window.SetActive(true);
		isRefreshItems = true;
	}

	public void OnClickCloseButton()
	{
		RootContext.Instance.view.ClearEscapeEvent(false);
		SoundManager.Instance.PlaySE("SE_No");
		GamePlayContext.Instance.view.SetTimeScaleState(TimeScaleState.Start);
		GamePlayContext.Instance.view.SetTapSwitch(TapState.TapOn);
		window.SetActive(false);
	}

	/// <summary>
	/// 選択中の方針名をHUDに出す
	/// </summary>
	public void OpenPolicyTitle()
	{
		int _policyId = GamePlayContext.Instance.model.selectedPolicyType.Value;
		PolicyModel _policy = MST_PolicyConst.Instance.GetSelectedPolicyModel(_policyId);
		// A policy id with no master entry falls back to the no-policy title.
		policyTitleText.text = LabelUtils.GetLocalTextSet(_policy != null ? _policy.titleMessageId : "Policy_NoPolicy_Title").text;
	}

	public void ResetBackgroundToSelected()
	{
		items.ForEach(_item => _item.SetBackgroundToSelectState());
	}
}
