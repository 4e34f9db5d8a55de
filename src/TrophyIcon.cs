/*
 * Shows the player's prestige level as a trophy sprite with a count label, and optionally plays a
 * prestige animation with a burst of fireworks. The label and sprite come from the current
 * preStageCount, matched against a serialized threshold list. Setup must run before the other
 * methods, since it caches the badge, icon, count label and animator. A separate badge marks
 * achievements whose progress is full but not yet recorded as completed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class TrophyIcon : MonoBehaviour
{
	[System.Serializable]
	public struct IconTypePrestigeThreshold
	{
		public Sprite sprite;
		public int threshold;
		/// <summary>
		/// When set, the label shows only the unit text and no number.
		/// </summary>
		public bool isHideValue;
		public string unit;
	}

	protected const string AnimationName = "Trophy@Prestige";

	[SerializeField]
	public List<IconTypePrestigeThreshold> trophyTypePrestige;

	protected Image badge;
	protected Image icon;
	protected Text count;
	protected Animator animator;
	protected int animationHash;

	public void Setup()
	{
		badge = transform.FindChild("Badge").GetComponent<Image>();
		icon = GetComponent<Image>();
		count = transform.FindChild("Count").GetComponent<Text>();
		animator = GetComponent<Animator>();

		animationHash = Animator.StringToHash(AnimationName);

		UpdateView(false);
	}

	public void UpdateView(bool _isAnimation)
	{
		var _count = GamePlayContext.Instance.model.preStageCount.Value;
		var _item = GetIconType(_count);
		// The stored count is shown one-based: a count of 4 displays "5" followed by the unit.
		count.text = _item.isHideValue ? _item.unit : (_count + 1) + _item.unit;
		icon.sprite = _item.sprite;

		if (_isAnimation)
		{
			PlayAnimation();
		}
	}

	/// <summary>
	/// Only alpha changes; the existing RGB of the icon, badge and label is kept.
	/// </summary>
	public void SetAlpha(float _alpha)
	{
		icon.color = new Color(icon.color.r, icon.color.g, icon.color.b, _alpha);
		badge.color = new Color(badge.color.r, badge.color.g, badge.color.b, _alpha);
		count.color = new Color(count.color.r, count.color.g, count.color.b, _alpha);
	}

	private void PlayAnimation()
	{
		if (!animator.enabled)
		{
			animator.enabled = true;
		}
		// Restarts the prestige state on layer 0 from time zero, even if it was already playing.
		animator.PlayInFixedTime(animationHash, 0, -0);

		// Fires the prestige effect 12 times, 0.05s apart, over about 0.6s. AddTo stops it if this
		// object is destroyed.
		Observable.Interval(System.TimeSpan.FromSeconds(0.05f)).Take (12).Subscribe(_=>
		{
			FireworksEffectController.Instance.OpenPrestigeEffect ();
		})
		.AddTo(this);	
	}

	/// <summary>
	/// Scans from the last entry down and returns the first whose threshold minus one is at most
	/// the count. With thresholds 1, 10, 50 and count 9, entry 50 fails (9 &lt; 49) and entry 10
	/// matches (9 ≥ 9). If none matches, the first entry is used; on an empty list First throws.
	/// </summary>
	private IconTypePrestigeThreshold GetIconType(int _prestigeCount)
	{
		for (int i = trophyTypePrestige.Count - 1; i >= 0; i--)
		{
			if (_prestigeCount >= trophyTypePrestige[i].threshold - 1)
			{
				return trophyTypePrestige[i];
			}
		}
		return trophyTypePrestige.First();
	}

    /// <summary>
    /// The badge is enabled when any of the seven tracked achievements has progress of at least 1
    /// but is not yet marked completed.
    /// </summary>
    public void UpdateAchievementBadge()
    {       
		var isAchievementAchieved = false;
        if (!GameCenterUtility.IsCompletedCumulativeTapCount() && GameCenterUtility.GetProgressCumulativeTapCount() >= 1f)
        {
			isAchievementAchieved = true;
        }
        if (!GameCenterUtility.IsCompletedPopulationCity() && GameCenterUtility.GetProgressPopulationCity() >= 1f)
        {
			isAchievementAchieved = true;
        }
        if (!GameCenterUtility.IsCompletedCumulativePopulation() && GameCenterUtility.GetProgressCumulativePopulation() >= 1f)
        {
            isAchievementAchieved = true;
        }
        if (!GameCenterUtility.IsCompletedCumulativeGoldCount() && GameCenterUtility.GetProgressCumulativeGoldCount() >= 1f)
        {
            isAchievementAchieved = true;
        }
        if (!GameCenterUtility.IsCompletedCumulativeBuildingConstructCount() && GameCenterUtility.GetProgressCumulativeBuildingConstructCount() >= 1f)
        {
			isAchievementAchieved = true;
        }
        if (!GameCenterUtility.IsCompletedCumulativeGiftCount() && GameCenterUtility.GetProgressCumulativeGiftCount() >= 1f)
        {
            isAchievementAchieved = true;
        }
        if (!GameCenterUtility.IsCompletedPrestigeCount() && GameCenterUtility.GetProgressPrestigeCount() >= 1f)
        {
            isAchievementAchieved = true;
        }
		badge.enabled = isAchievementAchieved;
    }
}
