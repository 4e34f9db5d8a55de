using System;
using UnityEngine;

namespace Framework
{
	/// <summary>
	/// ゲームプレイのHUD。
	/// </summary>
	public class UiView : BaseView
	{
		public UiMenuShopView menuShop;

		public bool IsVisibleMenu
		{
			get { return false; }
		}

		public void InitializeBindings()
		{
		}

		public void UpdateAchievementIconTrophy(bool _isAnimation = false)
		{
		}

		public void UpdateAchievementBadge()
		{
		}

		public void CheckLoginBonus(Action _callback)
		{
		}

		public void OnTapScreen()
		{
		}
	}
}
