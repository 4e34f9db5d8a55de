/*
 * Game-play HUD. Init finds each scene object under the view's parent by path, looks up the
 * singleton components, hides the menus and wires the HUD buttons. InitializeBindings then
 * subscribes the gold, diamond, tap and population texts and the trophy badge to the model's
 * reactive values; it needs the texts and components Init found, so Init must run first.
 * CheckLoginBonus grants the daily diamonds and shows the login-bonus menu on a new day.
 * OnTapScreen turns a free screen press into a service tap.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Framework
{
	/// <summary>
	/// ゲームプレイのHUD。GamePlayViewのオブジェクトにあり、シーン(GamePlay直下)の次のものを探す:
	/// GameCanvas/Status/{Gold,Diamond,Population,Tap}/Text, GameCanvas/Calendar, GameCanvas/Timer,
	/// GameCanvas/Trophy(実績ボタン), GameCanvas/Menu/{Building,Resident,Shop,Option,Policy,NewCity}Button,
	/// MenuCanvas/{Building,Resident,Achievement,Shop,LoginBonus}Menu, Option(+OptionCanvas, HelpCanvas),
	/// PolicyCanvas, AlertCanvas, PopupMessage, Gift, Bonus, PreStage, Fireworks, Loading。
	/// </summary>
	public class UiView : BaseView
	{
		public UiMenuShopView menuShop;

		private Transform root;
		private Text goldText;
		private Text diamondText;
		private Text populationText;
		private Text tapText;
		private Calendar calendar;
		private TimerHandler timerHandler;
		private TrophyIcon trophyIcon;
		private UiMenuBuildingView menuBuilding;
		private UiMenuResidentView menuResident;
		private UiMenuAchievementView menuAchievement;
		private UiMenuLoginBonusView menuLoginBonus;
		private OptionUiView optionUiView;
		// 開いているとメニュー表示中となるもの
		private List<GameObject> menuObjects = new List<GameObject>();
		/// <summary>
		/// Subscriptions made by InitializeBindings, kept so that a later call can dispose them
		/// before binding again.
		/// </summary>
		private List<IDisposable> bindings = new List<IDisposable>();

		public bool IsVisibleMenu
		{
			// True while any registered menu or window has its own active flag set; activeSelf
			// ignores whether a parent is inactive.
			get { return menuObjects.Exists(_menu => _menu.activeSelf); }
		}

		public override void Init()
		{
			root = transform.parent;

			// シングルトン(Awakeでインスタンスを持つ)
			root.FindChild("Loading").GetComponent<LoadingHandler>();
			root.FindChild("Loading").GetComponent<LoadingDialogUtils>();
			root.FindChild("AlertCanvas").GetComponent<AlertUiView>();
			root.FindChild("PopupMessage").GetComponent<PopupMessageUtils>();
			root.FindChild("Gift").GetComponent<GiftUiView>();
			root.FindChild("Bonus").GetComponent<BonusUiView>();
			root.FindChild("PolicyCanvas").GetComponent<PolicyManager>();
			root.FindChild("PreStage").GetComponent<PreStageManager>();
			root.FindChild("Fireworks").GetComponent<FireworksEffectController>();
			// The alert and policy windows count as open menus but are not hidden here.
			menuObjects.Add(root.FindChild("AlertCanvas/Window").gameObject);
			menuObjects.Add(root.FindChild("PolicyCanvas/Window").gameObject);

			// HUD
			goldText = root.FindChild("GameCanvas/Status/Gold/Text").GetComponent<Text>();
			diamondText = root.FindChild("GameCanvas/Status/Diamond/Text").GetComponent<Text>();
			populationText = root.FindChild("GameCanvas/Status/Population/Text").GetComponent<Text>();
			tapText = root.FindChild("GameCanvas/Status/Tap/Text").GetComponent<Text>();
			calendar = root.FindChild("GameCanvas/Calendar").GetComponent<Calendar>();
			timerHandler = root.FindChild("GameCanvas/Timer").GetComponent<TimerHandler>();
			trophyIcon = root.FindChild("GameCanvas/Trophy").GetComponent<TrophyIcon>();
			trophyIcon.Setup();

			// メニュー(非表示で始まる)
			menuBuilding = FindMenu<UiMenuBuildingView>("MenuCanvas/BuildingMenu");
			menuResident = FindMenu<UiMenuResidentView>("MenuCanvas/ResidentMenu");
			menuAchievement = FindMenu<UiMenuAchievementView>("MenuCanvas/AchievementMenu");
			menuShop = FindMenu<UiMenuShopView>("MenuCanvas/ShopMenu");
			menuLoginBonus = FindMenu<UiMenuLoginBonusView>("MenuCanvas/LoginBonusMenu");
			optionUiView = root.FindChild("Option").GetComponent<OptionUiView>();
			menuObjects.Add(root.FindChild("OptionCanvas").gameObject);
			// Both canvases start hidden, but only the option canvas counts as a menu for
			// IsVisibleMenu.
			root.FindChild("OptionCanvas").gameObject.SetActive(false);
			root.FindChild("HelpCanvas").gameObject.SetActive(false);

			// HUDのボタン
			AddButton("GameCanvas/Menu/BuildingButton", menuBuilding.Show);
			AddButton("GameCanvas/Menu/ResidentButton", menuResident.Show);
			AddButton("GameCanvas/Trophy", menuAchievement.Show);
			AddButton("GameCanvas/Menu/ShopButton", () => menuShop.Show(true));
			AddButton("GameCanvas/Menu/OptionButton", optionUiView.OnClickOpenOption);
			AddButton("GameCanvas/Menu/PolicyButton", () => PolicyManager.Instance.OnClickOpenPolicy());
			// 新しい街: 表示はPreStageManagerが決める
			AddButton("GameCanvas/Menu/NewCityButton", () => PolicyManager.Instance.OnClickOpenPolicy());
			root.FindChild("GameCanvas/Menu/NewCityButton").gameObject.SetActive(false);
		}

		/// <summary>
		/// Finds T at the path, hides its object and registers it in menuObjects so that
		/// IsVisibleMenu sees it; a wrong path makes the GetComponent call throw
		/// NullReferenceException.
		/// </summary>
		private T FindMenu<T>(string _path) where T : Component
		{
			T _menu = root.FindChild(_path).GetComponent<T>();
			_menu.gameObject.SetActive(false);
			menuObjects.Add(_menu.gameObject);
			return _menu;
		}

		/// <summary>
		/// AddListener adds to the existing listeners rather than replacing them, so running Init
		/// again would fire each handler twice.
		/// </summary>
		private void AddButton(string _path, UnityEngine.Events.UnityAction _onClick)
		{
			root.FindChild(_path).GetComponent<Button>().onClick.AddListener(_onClick);
		}

		/// <summary>
		/// モデルをHUDに結び付ける
		/// </summary>
		public void InitializeBindings()
		{
			GamePlayModel _model = GamePlayContext.Instance.model;
			// Disposing the earlier bindings first stops repeated calls from stacking duplicate
			// subscriptions.
			bindings.ForEach(_binding => _binding.Dispose());
			bindings.Clear();

			// AddTo also ends each subscription when this object is destroyed. A ReactiveProperty
			// sends its current value on subscribe, so every text is filled at once.
			bindings.Add(_model.gold.AsObservable().Subscribe(_gold => goldText.text = LabelUtils.GetGoldDigitFormat(_gold)).AddTo(this));
			bindings.Add(_model.diamond.AsObservable().Subscribe(_diamond => diamondText.text = _diamond.ToString("#,0")).AddTo(this));
			bindings.Add(_model.tapCount.AsObservable().Subscribe(_tapCount =>
			{
				tapText.text = _tapCount.ToString("#,0");
				// Population is also refreshed on each tap-count change, in addition to the
				// per-resident subscriptions below.
				UpdatePopulation();
			}).AddTo(this));
			// Only residents in the dictionary now are watched; entries added later get no
			// subscription until this method runs again.
			foreach (var _resident in _model.resident.Values)
			{
				bindings.Add(_resident.OnCountChangeObservable().Subscribe(_count => UpdatePopulation()).AddTo(this));
			}
			// 実績の値が変わったらトロフィーのバッジ
			foreach (var _value in new[] { _model.cumulativeTapCount, _model.cumulativePopulation, _model.cumulativeBuildingConstructCount, _model.cumulativeGiftCount })
			{
				bindings.Add(_value.AsObservable().Subscribe(_ => UpdateAchievementBadge()).AddTo(this));
			}
			bindings.Add(_model.cumulativeGoldCount.AsObservable().Subscribe(_ => UpdateAchievementBadge()).AddTo(this));

			// The calendar and timer bind themselves after the HUD does.
			calendar.InitializeBindings();
			timerHandler.InitializeBindings();
			UpdateAchievementBadge();
		}

		private void UpdatePopulation()
		{
			populationText.text = ResidentModelUtils.GetTotalResidentCount().ToString("#,0");
		}

		public void UpdateAchievementIconTrophy(bool _isAnimation = false)
		{
			trophyIcon.UpdateView(_isAnimation);
		}

		public void UpdateAchievementBadge()
		{
			trophyIcon.UpdateAchievementBadge();
		}

		/// <summary>
		/// 新しい日(GameConst.PeriodHour時に切り替わる)ならログインボーナスを渡して表示し、閉じたらコールバック
		/// </summary>
		public void CheckLoginBonus(Action _callback)
		{
			GamePlayModel _model = GamePlayContext.Instance.model;
			// The saved last login is compared with now before ResetLoginDate overwrites it; the
			// reset runs on every call, with or without a bonus.
			bool _isNewDay = IsNewDay(_model.GetLastLoginDate(), DateTime.Now);
			_model.ResetLoginDate();
			if (!_isNewDay)
			{
				_callback();
				return;
			}

			// Cycles through the bonus table: with MaxLoginBonusCount 7 and a count of 9, the
			// index is 2, the index-2 diamonds are added, and the count becomes 3, so it never
			// exceeds the maximum.
			int _index = _model.loginBonusCount.Value % GameConst.MaxLoginBonusCount;
			_model.diamond.Value += MST_LoginBonusDataConst.Instance.GetDiamond(_index);
			_model.loginBonusCount.Value = _index + 1;

			// Game time is stopped while the bonus menu is shown; _callback runs when the menu
			// closes.
			GamePlayContext.Instance.view.SetTimeScaleState(TimeScaleState.Stop);
			menuLoginBonus.Setup(_index);
			menuLoginBonus.Show(() => _callback());
		}

		private static bool IsNewDay(DateTime _last, DateTime _now)
		{
			// The switch is PeriodHour on the last login's date, or the next day if the last login
			// was at or after it. With PeriodHour 4, a login at 03:00 switches at 04:00 the same
			// day, and one at 10:00 switches at 04:00 the next day.
			DateTime _next = _last.Date.AddHours(GameConst.PeriodHour);
			if (_last >= _next)
			{
				_next = _next.AddDays(1);
			}
			return _now >= _next;
		}

		/// <summary>
		/// 画面のタップ(UIの上でなく、タップ可能で時間が止まっていない時)
		/// </summary>
		public void OnTapScreen()
		{
			GamePlayView _view = GamePlayContext.Instance.view;
			// A press over any UI element, while taps are off, or while time is stopped does
			// nothing.
			if (Input.GetMouseButtonDown(0) && !UguiEventUtils.IsPointerOverGameObject() && _view.IsTapOn() && !_view.IsTimeStop())
			{
				GamePlayContext.Instance.service.Tap();
			}
		}
	}
}
