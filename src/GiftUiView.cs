/*
 * Schedules and delivers gift events. Update watches tapCount, and each time it crosses a multiple
 * of IntervalGiftEventTapCount it calls OpenGiftEvent, which shows the bonus box or opens the
 * phone or the flyer. Clicking closes it, draws an event by weight in DrawEvent and applies it in
 * ApplyEvent, which changes the model through GamePlayService or directly and reports in a
 * one-button alert. Building rewards are queued at the front of reservedBuildingIds for
 * GamePlayService's next tap, and the sale timer runs down here and is read through
 * IsBuildingSaleTime.
 */
using System.Linq;
using System.Numerics;
using UnityEngine;

/// <summary>
/// ギフトイベント(チラシ、電話)。IntervalGiftEventTapCountタップごとにApplyGiftEventRate%でどちらかが来る
/// (来ない時はボーナスボックス)。押すとEventRate_*の重みでイベントを引いて渡し、放っておくと何もなく去る。
/// </summary>
public class GiftUiView : MonoBehaviour
{
	// イベントの種類(重みはGiftEventConst.EventRate_*)
	public enum GiftEvent
	{
		RewardGold,
		BuildingSaleTime,
		AddPopulation,
		SpecialBuilding,
		ExtraGold,
		ExtraDiamond,
		RewardDiamond,
		ChoiceBuilding
	}

	// ギフトで建てる建物の予約(建物一覧の予約は1)
	private const int GiftReserveType = 2;

	/// <summary>
	/// Order must match GiftEvent, since DrawEvent indexes this table by enum value.
	/// </summary>
	private static readonly int[] eventRates =
	{
		GiftEventConst.EventRate_RewardGold, GiftEventConst.EventRate_BuildingSaleTime, GiftEventConst.EventRate_AddPopulation,
		GiftEventConst.EventRate_SpecialBuilding, GiftEventConst.EventRate_ExtraGold, GiftEventConst.EventRate_ExtraDiamond,
		GiftEventConst.EventRate_RewardDiamond, GiftEventConst.EventRate_ChoiceBuildingRate
	};

	public static GiftUiView Instance { get; private set; }

	private FlyerHandler flyer;
	private PhoneHandler phone;
	private bool isOpen;
	/// <summary>
	/// Records which of the two is open, so RunWayFlyer closes the same one.
	/// </summary>
	private bool isPhone;
	private long lastTapCount;
	private float saleRemainTime;

	private static GamePlayModel Model
	{
		get { return GamePlayContext.Instance.model; }
	}

	private Calendar Calendar
	{
		get { return transform.parent.FindChild("GameCanvas/Calendar").GetComponent<Calendar>(); }
	}

	void Awake()
	{
		Instance = this;
		flyer = transform.FindChild("Flyer").GetComponent<FlyerHandler>();
		phone = transform.FindChild("Phone").GetComponent<PhoneHandler>();
		// Starting from the current count keeps a loaded game from firing an event on its first
		// frame.
		lastTapCount = Model.tapCount.Value;
	}

	void Update()
	{
		long _tapCount = Model.tapCount.Value;
		// Integer division spots a crossed multiple; e.g. with interval 50, going 149 to 150 gives
		// 2 then 3 and fires. Crossing several multiples in one frame fires once.
		if (_tapCount / GiftEventConst.IntervalGiftEventTapCount > lastTapCount / GiftEventConst.IntervalGiftEventTapCount)
		{
			OpenGiftEvent();
		}
		lastTapCount = _tapCount;

		// セール時間(時間が止まっている間は進まない)
		if (saleRemainTime > 0f && !GamePlayContext.Instance.view.IsTimeStop())
		{
			// The sale timer pauses while the view reports time stopped.
			saleRemainTime -= Time.deltaTime;
			if (saleRemainTime <= 0f)
			{
				Calendar.NotifySaleExit();
			}
		}
	}

	private void OpenGiftEvent()
	{
		// While a phone or flyer is open, new triggers are dropped, including the bonus box.
		if (isOpen)
		{
			return;
		}
		// Range(0, 100) gives 0 to 99, so a rate of 30 opens a gift 30% of the time; otherwise the
		// bonus box opens with a uniformly chosen BonusType.
		if (Random.Range(0, 100) >= GiftEventConst.ApplyGiftEventRate)
		{
			BonusUiView.Instance.OpenBonusBox((BonusType)Random.Range(0, EnumUtils.GetEnumLength<BonusType>()));
			return;
		}

		isOpen = true;
		isPhone = Random.Range(0, 2) == 0;
		if (isPhone)
		{
			phone.gameObject.SetActive(true);
			phone.OpenFlyer();
		}
		else
		{
			flyer.gameObject.SetActive(true);
			flyer.OpenFlyer();
		}
	}

	public bool IsBuildingSaleTime()
	{
		return saleRemainTime > 0f;
	}

	public void ClickedFlyer()
	{
		if (!isOpen)
		{
			return;
		}
		RunWayFlyer();
		Model.cumulativeGiftCount.Value++;
		ApplyEvent(DrawEvent());
	}

	public void RunWayFlyer()
	{
		isOpen = false;
		if (isPhone)
		{
			phone.CloseFlyer();
			phone.Reset();
		}
		else
		{
			flyer.CloseFlyer();
		}
	}

	/// <summary>
	/// 重みでイベントを引く(建てられる建物がなければ建物のイベントは除く)
	/// </summary>
	public GiftEvent DrawEvent()
	{
		long _population = ResidentModelUtils.GetTotalResidentCount();
		// Cloned so zeroing weights for this draw leaves the shared table intact.
		int[] _rates = (int[])eventRates.Clone();
		if (MST_GiftEventConst.Instance.GetResidentToGiftEvent(_population) == null)
		{
			_rates[(int)GiftEvent.SpecialBuilding] = 0;
		}
		if (MST_GiftEventConst.Instance.GetGiftEventListData(_population, Model.gold.Value).Count == 0)
		{
			_rates[(int)GiftEvent.ChoiceBuilding] = 0;
		}

		// E.g. weights [2, 0, 3] sum to 5; a draw of 3 passes index 0 (leaving 1), passes the zero
		// weight at index 1, and stops at index 2. A zero weight is never chosen.
		int _draw = Random.Range(0, _rates.Sum());
		int _event = 0;
		while (_draw >= _rates[_event])
		{
			_draw -= _rates[_event];
			_event++;
		}
		return (GiftEvent)_event;
	}

	/// <summary>
	/// イベントを渡してプレイヤーに知らせる
	/// </summary>
	public void ApplyEvent(GiftEvent _event)
	{
		GamePlayService _service = GamePlayContext.Instance.service;
		long _population = ResidentModelUtils.GetTotalResidentCount();
		switch (_event)
		{
		case GiftEvent.RewardGold:
			// Computed on BigInteger gold; e.g. 1000 gold at RewardGoldRate 10 gives 100.
			AddGold(Model.gold.Value * GiftEventConst.RewardGoldRate / 100);
			break;
		case GiftEvent.ExtraGold:
			AddGold(Model.gold.Value * GiftEventConst.ExtraGoldRate / 100 + GiftEventConst.ExtraGoldAddition);
			break;
		case GiftEvent.BuildingSaleTime:
			// Sets the full time again even when a sale is already running.
			saleRemainTime = GiftEventConst.BuildingSaleTime;
			Calendar.NotifySaleStart();
			Tell("GiftEvent_BuildingSale", GiftEventConst.BuildingSaleTime, GiftEventConst.BuildingSaleRate);
			break;
		case GiftEvent.AddPopulation:
			// E.g. 2000 residents, rate 5, addition 10 gives 2000 × 5 / 100 + 10 = 110.
			int _count = (int)(_population * GiftEventConst.AddPopulationRate / 100 + GiftEventConst.AddPopulationAddition);
			_service.AddResidents(_count);
			Tell("GiftEvent_AddPopulation", _count.ToString("#,0"));
			break;
		case GiftEvent.SpecialBuilding:
			GiftEventModel _gift = MST_GiftEventConst.Instance.GetResidentToGiftEvent(_population);
			// Resident counts are reserved per currently selected policy; the entry is created on
			// first use.
			ReserveResident _reserve = Model.reserveResidentToGiftEventDic.FirstOrDefault(_item => _item.policyId == Model.selectedPolicyType.Value);
			if (_reserve == null)
			{
				_reserve = new ReserveResident { policyId = Model.selectedPolicyType.Value };
				Model.reserveResidentToGiftEventDic.Add(_reserve);
			}
			_reserve.reserveResidentList.Add(_gift.residentCount);
			ReserveBuilding(_gift.buildingId);
			Tell(MST_GiftEventConst.Instance.GetPeapleIconToBuilding(_gift.buildingId).newBuildingMessageId, BuildingName(_gift.buildingId));
			break;
		case GiftEvent.ExtraDiamond:
			AddDiamond(GiftEventConst.ExtraDiamondAmount);
			break;
		case GiftEvent.RewardDiamond:
			AddDiamond(GiftEventConst.RewardDiamondAmount);
			break;
		case GiftEvent.ChoiceBuilding:
			var _list = MST_GiftEventConst.Instance.GetGiftEventListData(_population, Model.gold.Value);
			// The list is fetched again at apply time; the building is reserved only if the player
			// confirms.
			GiftEventModel _choice = _list[Random.Range(0, _list.Count)];
			AlertUiView.Instance.SetAlertMessage(AlertPopupType.TwoButtonAlert,
				LabelUtils.GetLocalTextSet(MST_GiftEventConst.Instance.GetPeapleIconToBuilding(_choice.buildingId).messageId,
					BuildingName(_choice.buildingId), LabelUtils.GetGoldDigitFormat(_service.GetConstructCost(Model.buildingMap[_choice.buildingId]))).text,
				null, LabelUtils.GetLocalTextSet("Button_Cancel").text, LabelUtils.GetLocalTextSet("Button_Confirm").text,
				null, () => ReserveBuilding(_choice.buildingId));
			break;
		}
	}

	private void AddGold(BigInteger _gold)
	{
		GamePlayContext.Instance.service.AddGold(_gold);
		Tell("GiftEvent_Gold", LabelUtils.GetGoldDigitFormat(_gold));
	}

	private void AddDiamond(int _amount)
	{
		Model.diamond.Value += _amount;
		Tell("GiftEvent_Diamond", _amount);
	}

	// 次のタップで建て始める(ゴールドが足りれば)
	private static void ReserveBuilding(int _buildingId)
	{
		// Inserted at index 0, so the gift building is started before building-list reservations,
		// and type 2 keeps it out of reservedBuildingCount.
		Model.reservedBuildingIds.Insert(0, new BuildingReserveModel(_buildingId, GiftReserveType));
	}

	private static string BuildingName(int _buildingId)
	{
		return MST_BuildingConst.Instance.GetBuildingName(_buildingId);
	}

	private static void Tell(string _key, params object[] _args)
	{
		AlertUiView.Instance.SetAlertMessage(AlertPopupType.OneButtonAlert, LabelUtils.GetLocalTextSet(_key, _args).text,
			null, null, LabelUtils.GetLocalTextSet("Button_Confirm").text, null, null);
	}
}
