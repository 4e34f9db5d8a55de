/*
 * Watches tapCount. The new city button shows from ParagraphTapCountToPrestige, and reaching
 * MaxTapCountToPreStage starts OpenTapLimit. That coroutine waits until taps are on and time is
 * running, turns taps off, pulls the camera out and offers the new city with bonuses. Confirming
 * runs ConfirmPreStageToTapCountLimit, which pays bonuses, resets model and view, rebinds the UI
 * and watches the new tapCount. isTapLimit keeps one OpenTapLimit running at a time.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;

/// <summary>
/// タップ上限と新しい街(プレステージ)。ParagraphTapCountToPrestigeタップから新しい街ボタンを出し、
/// MaxTapCountToPreStageタップでカメラを引いて新しい街をすすめる。
/// </summary>
public class PreStageManager : MonoBehaviour
{
	public static PreStageManager Instance { get; private set; }

	private GameObject newCityButton;
	private IDisposable tapCountObservable;
	private bool isTapLimit;

	void Awake()
	{
		Instance = this;
		newCityButton = transform.parent.FindChild("GameCanvas/Menu/NewCityButton").gameObject;
	}

	/// <summary>
	/// タップ数を見張る(新しい街の後はtapCountが新しいので見張り直す)
	/// </summary>
	public void CheckPreStageState()
	{
		if (tapCountObservable != null)
		{
			tapCountObservable.Dispose();
		}
		// A reactive property's subscription receives the current value at once, so the button and
		// limit are checked right after subscribing.
		tapCountObservable = GamePlayContext.Instance.model.tapCount.AsObservable().Subscribe(_tapCount =>
		{
			checkPreStageButtonVisible();
			if (_tapCount >= GameConst.MaxTapCountToPreStage && !isTapLimit)
			{
				// Set before the coroutine starts, so later tap updates do not start another one.
				isTapLimit = true;
				StartCoroutine(OpenTapLimit());
			}
		}).AddTo(this);
	}

	public void checkPreStageButtonVisible()
	{
		newCityButton.SetActive(GamePlayContext.Instance.model.tapCount.Value >= GameConst.ParagraphTapCountToPrestige);
	}

	/// <summary>
	/// タップ上限: 街がタップを受けられるようになったら(建物の演出の後)タップを止め、カメラを引いて新しい街をすすめる
	/// </summary>
	private IEnumerator OpenTapLimit()
	{
		GamePlayView _view = GamePlayContext.Instance.view;
		CameraController _camera = Camera.main.GetComponent<CameraController>();
		do
		{
			// Waits at least one frame, then until taps are on and time runs, i.e. after any
			// building show or popup.
			yield return null;
		} while (!_view.IsTapOn() || _view.IsTimeStop());
		// Rechecked because the count may have been reset while waiting.
		if (GamePlayContext.Instance.model.tapCount.Value < GameConst.MaxTapCountToPreStage)
		{
			// 待つ間に方針一覧から新しい街にした
			isTapLimit = false;
			yield break;
		}

		_view.SetTapSwitch(TapState.TapOff);
		_camera.SetCameraStateToTapLimit();
		while (!_camera.IsTapLimitCameraActionFinished())
		{
			yield return null;
		}

		long _residents = ResidentModelUtils.GetTotalResidentCount();
		string _message = LabelUtils.GetLocalTextSet("PreStage_TapLimit_ConfirmMessage", GetBonus(_residents, GameConst.PreStageBonus_Gold), GetBonus(_residents, GameConst.PreStageBonus_Diamond)).text;
		AlertUiView.Instance.SetAlertMessage(AlertPopupType.TwoButtonAlert, _message, LabelUtils.GetLocalTextSet("PreStage_TapLimit_ConfirmMessage_Title").text,
			LabelUtils.GetLocalTextSet("Button_Cancel").text, LabelUtils.GetLocalTextSet("Button_Confirm").text, null, ConfirmPreStageToTapCountLimit);
		isTapLimit = false;
	}

	// ボーナスは人口に比例(PreStigeBonus_Calculate_Factor人でPreStageBonus_*)
	private static int GetBonus(long _residents, int _bonus)
	{
		// Proportional and rounded up; e.g. 5000 residents, bonus 100, factor 1000 gives 500, and
		// 1 resident still gives 1.
		return Mathf.CeilToInt((float)_residents * _bonus / GameConst.PreStigeBonus_Calculate_Factor);
	}

	/// <summary>
	/// 新しい街: ボーナスを渡し、街(建物・住民の数・タップ)を消して次の道の地図で始める。ダイヤと解放した方針は残る
	/// </summary>
	public void ConfirmPreStageToTapCountLimit()
	{
		GamePlayModel _model = GamePlayContext.Instance.model;
		GamePlayView _view = GamePlayContext.Instance.view;
		long _residents = ResidentModelUtils.GetTotalResidentCount();
		// Bonuses are computed from the population before PreStage resets it.
		_model.gold.Value += GetBonus(_residents, GameConst.PreStageBonus_Gold);
		_model.diamond.Value += GetBonus(_residents, GameConst.PreStageBonus_Diamond);

		_model.PreStage();
		// 新しいゲームと同じく市長だけロックなし
		_model.resident[GameConst.DefaultResidentKey].Unlock();
		_model.reservedBuildingCount.Value = 0;

		_view.ResetGame();
		_view.gridManager.StartCoroutine("SetRoadToGrid");

		// PreStageでtapCount・gdp・autoTapRemainDurationが新しくなったので結び直す
		GamePlayContext.Instance.uiView.InitializeBindings();
		// Re-subscribes because the old subscription watched the replaced tapCount.
		CheckPreStageState();
		PolicyManager.Instance.OpenPolicyTitle();
		GamePlayContext.Instance.FabricPrestigeLog();
		// Taps come back on last, after the rebinding and new watching are in place.
		_view.SetTapSwitch(TapState.TapOn);
	}
}
