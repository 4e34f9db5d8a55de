/*
 * Drives a tax gauge, a hand animation and a revenue label from the game model's reactive values.
 * Init finds the child components, hashes the animation names and then binds. A tap count change
 * moves the gauge toward the share of taps since the last revenue and plays one of four
 * animations.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class TimerHandler : BaseView
{
	private const float GaugeUpdateMinChange = 0.01f;
	private const int GaugeUpdateCount = 10;
	private Animator animator;
	private Image taxGauge;

	private static readonly string[] AnimationNames = new string[]
	{
		"tap01",
		"tap02",
		"tap03",
		"tap04",
	};
	private List<int> animationHashs = new List<int>();

	private IDisposable gaugeCounter;
	private float gaugeTargetAmount;

	private Text currentTaxRevenue;
	private List<IDisposable> observables = new List<IDisposable>();

	public override void Init()
	{
		animator = transform.FindChild("TimerSet/TimerHand").GetComponent<Animator>();
		taxGauge = transform.FindChild("TaxMainGauge").GetComponent<Image>();
		currentTaxRevenue = transform.FindChild ("Text").GetComponent<Text>();

		foreach (var item in AnimationNames)
		{
			animationHashs.Add(Animator.StringToHash(item));
		}

		InitializeBindings();
	}

	/// <summary>
	/// Needs Init to have run first. Earlier subscriptions are disposed, so calling this again
	/// leaves no duplicates; current values are then applied once.
	/// </summary>
	public void InitializeBindings()
	{
		var _model = GamePlayContext.Instance.model;	
		foreach(var _item in observables)
		{
			_item.Dispose();
		}
		observables.Clear();

		observables.Add(_model.tapCount.AsObservable()
		.Subscribe(_tapCount =>
		{
			UpdateTapCount(_tapCount);
		})
		.AddTo(this));

		foreach(var _item in _model.resident)
		{
			observables.Add(_item.Value.OnCountChangeObservable()
			.Subscribe(_residentCount =>
			{
				UpdateTaxRevenueText();
			})
			.AddTo(this));
		}

		UpdateTapCount(_model.tapCount.Value);
		UpdateTaxRevenueText();
	}

	private void UpdateTaxRevenueText()
	{
		currentTaxRevenue.text = LabelUtils.GetGoldDigitFormat(ResidentModelUtils.GetTotalTaxRevenue());
	}

	private void UpdateTapCount(long _count)
	{
		UpdateTaxGauge(_count);
		PlayAnimation(_count % 4);
	}

	private void UpdateTaxGauge(long _tapCount)
	{
		var _overTaxAmount = _tapCount % GameConst.TapCountPerTaxRevenu;

		// A running animation is cut short by snapping to its old target, so the new step starts
		// from a settled fill.
		if (gaugeCounter != null)
		{
			gaugeCounter.Dispose();
			gaugeCounter = null;
			taxGauge.fillAmount = gaugeTargetAmount;
		}

		var _currentAmount = taxGauge.fillAmount;
		// With a per-revenue count of 10 and 23 taps, the remainder is 3 and the target fill is
		// 0.3.
		gaugeTargetAmount = _overTaxAmount / (float)GameConst.TapCountPerTaxRevenu;
		var _step = (gaugeTargetAmount - _currentAmount) / GaugeUpdateCount;

		// Steps of 0.01 or less are set at once instead of over ten frames.
		if (Mathf.Abs(_step) > GaugeUpdateMinChange)
		{
			
			gaugeCounter = Observable.EveryUpdate().Subscribe(_count =>
			{
				// The frame count starts at 0, so frames 0 to 9 add the step and frame 10 snaps to
				// the exact target.
				if (_count >= GaugeUpdateCount)
				{
					taxGauge.fillAmount = gaugeTargetAmount;
					gaugeCounter.Dispose();
					gaugeCounter = null;
				}
				else
				{
					taxGauge.fillAmount += _step;
				}
			})
			.AddTo(this);
		}
		else
		{
			taxGauge.fillAmount = gaugeTargetAmount;
		}
	}

	private void PlayAnimation(long _state)
	{
		animator.Play(animationHashs[(int)(_state % animationHashs.Count)]);
	}

}
