/*
 * Drives one calendar tap cell: a check image whose colour reflects the item type and tap state,
 * an optional content object placed on the panel, and a looping colour-cycling sale animation.
 * Init must run first, because it looks up the check image, panel and animator that every other
 * method uses. SetType is the common path that applies the panel's visibility and colour.
 * SetState, ExitSaleAnimation and the content methods all route through it or adjust the check
 * around it. The running coroutine handle doubles as the flag that tells SetType not to overwrite
 * the sale colour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class TapItem : BaseView
{
	public enum ItemType
	{
		Empty,
		Default,
		ScheduledTaxRevenue,
		ScheduleMaxTap,
	}
	
	/// <summary>
	/// Per-cell stagger added to the first wait, so neighbouring cells start their colour cycles
	/// 0.1s apart.
	/// </summary>
	private const float animationDelayFactor = 0.1f;
	private const float animationInterval = 0.4f;
	private const float animationIntervalDelay = 0.3f;
	protected Coroutine saleTimeAnimationCoroutine;

	private static UnityEngine.Color[] saleTimeColors =
	{
		ComponentUtils.UintToRGB(0xFFE68FFF),
		ComponentUtils.UintToRGB(0xB3F6BAFF),
		ComponentUtils.UintToRGB(0x8AD9EDFF),
		ComponentUtils.UintToRGB(0xB593F9FF),
		ComponentUtils.UintToRGB(0xF79FEAFF),
	};
		


	public ItemType itemType = ItemType.Default;

	/// <summary>
	/// Default reads the animator's "current" flag, so SetState must set that flag before calling
	/// SetType for the colour to match. ScheduleMaxTap falls through to white.
	/// </summary>
	private static UnityEngine.Color GetItemTypeColor(TapItem _item, ItemType _type)
	{
		switch (_type)
		{
			case ItemType.Default:
				return (_item.tapAnimator.GetBool("current")) ? Color.yellow : Color.white;
			case ItemType.ScheduledTaxRevenue:
				return ComponentUtils.UintToRGB(0x654B34FF);
			default:
				return Color.white;
		}
	}

	protected Animator tapAnimator;
	protected Image check;
	public Transform panel;
	public GameObject content;
	protected bool isHideContent;
	private static Vector3 contentPosition = new Vector3(0f,12.5f, 0f);
	/// <summary>
	/// Derived from the coroutine handle, so ExitSaleAnimation must clear the handle for SetType to
	/// recolour the check again.
	/// </summary>
	protected bool isSaleTimeAnimation
	{
		get { return saleTimeAnimationCoroutine != null; }
	}

	public override void Init()
	{
		check = transform.FindChild("Panel/Check").GetComponent<Image>();
		panel = transform.FindChild("Panel");
		tapAnimator = panel.GetComponent<Animator>();
	}

	public void Reset()
	{
		check.gameObject.SetActive(true);
		isHideContent = false;
		ClearContent();
	}

	/// <summary>
	/// Starts at index 1 so the first panel child is kept. Destroy is deferred to the end of the
	/// frame, so indices do not shift during the loop.
	/// </summary>
	public void ClearContent()
	{
		content = null;
		for (int i = 1; i < panel.transform.childCount; i++)
		{
			UnityEngine.Object.Destroy(panel.transform.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// The check is hidden only for an active Default or Empty cell that already holds content.
	/// </summary>
	public void SetState(bool _isOn)
	{
		tapAnimator.SetBool("current", _isOn);
		SetType(itemType);
		if(_isOn && itemType != ItemType.ScheduledTaxRevenue && itemType != ItemType.ScheduleMaxTap)
			check.gameObject.SetActive(content == null);
		else
			check.gameObject.SetActive(true);
	}

	public void SetType(ItemType _type)
	{	
		itemType = _type;
		// Empty returns before recolouring, so the check keeps whatever colour it had.
		if (_type == ItemType.Empty)
		{
			panel.gameObject.SetActive(false);
			return;
		}

		if (!isSaleTimeAnimation)
		{
			check.color = GetItemTypeColor(this, _type);
		}
		if (!isHideContent && panel != null)
			panel.gameObject.SetActive(!isHideContent && panel != null);
	}

	public void StartSaleAnimation(int _index)
	{
		// Stops any running cycle first so two coroutines never write the check colour at once.
		ExitSaleAnimation();
		saleTimeAnimationCoroutine = StartCoroutine(SaleTimeAnimation(_index));
	}

	protected IEnumerator SaleTimeAnimation(int _index)
	{
		// For example, index 7 with five colours gives 2: the first wait is 0.4+0.3+2*0.1 = 0.9s,
		// then colours 2,3,4,0,1… change every 0.4s.
		var _currentIndex = _index % saleTimeColors.Length;
		yield return new WaitForSeconds(animationInterval + animationIntervalDelay + _currentIndex * animationDelayFactor);
		while (true)
		{
			check.color = saleTimeColors[_currentIndex];
			_currentIndex = (_currentIndex + 1) % saleTimeColors.Length;
			yield return new WaitForSeconds(animationInterval);
		}
	}

	public void ExitSaleAnimation()
	{
		if (isSaleTimeAnimation)
		{
			StopCoroutine(saleTimeAnimationCoroutine);
			// Cleared before SetType so the type colour is applied instead of being skipped.
			saleTimeAnimationCoroutine = null;
			SetType(itemType);
		}
	}

	public void AddCalendarContent(GameObject _gameObject)
	{
		if (_gameObject == null)
			return;
		_gameObject.transform.SetParent(panel);
		_gameObject.transform.localScale = Vector3.one;
		_gameObject.transform.localPosition = contentPosition;
		content = _gameObject;
	}

	/// <summary>
	/// Shows a copy of the secret icon until the building reports BuildingComplete. It then
	/// destroys the icon, reveals the preloaded building content and disposes its own subscription.
	/// AddTo ends the subscription when this component is destroyed. Afterwards content points at
	/// the building content, not the icon.
	/// </summary>
	public void AddCalendarContentBuilding(GameObject _secretIcon, BuildingObject _buildingObject, bool _isCompleteConstructing)
	{
		var _secretIconInstance = Instantiate(_secretIcon);
		check.gameObject.SetActive(false);
		AddCalendarContent(_secretIconInstance);

		IDisposable _stateObserver = null;
		var _content = CalendarUtility.LoadBuildingContent(_buildingObject, _isCompleteConstructing, panel);
		_content.transform.localPosition = contentPosition;
		_stateObserver = _buildingObject.OnStateChangeObservable().Subscribe(_state =>
		{
			if(_state == BuildingState.BuildingComplete)
			{
				Destroy(_secretIconInstance);
				CalendarUtility.ShowBuildingContent(_content);
				_stateObserver.Dispose();
				_stateObserver = null;
			}
		})
		.AddTo(this);

		content = _content;
	}

	public void HideContent()
	{
		isHideContent = true;
		panel.gameObject.SetActive(false);
	}

	public void ShowContent()
	{
		isHideContent = false;
		// Empty cells stay hidden even after ShowContent.
		if (itemType != ItemType.Empty)
		{
			panel.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Stops the colour coroutine when the view is torn down.
	/// </summary>
	public override void NotifyDestroy()
	{
		ExitSaleAnimation();
	}
}
