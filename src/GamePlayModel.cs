/*
 * Holds the player's whole game state: currencies, counters, placed and reserved buildings,
 * residents, unlock tables and achievement progress, with most scalars as ReactiveProperty so the
 * UI can subscribe. Store writes each value to PreviewLabs.PlayerPrefs under its own key,
 * BigInteger values as decimal strings and collections as JSON through Serialization wrappers.
 * Restore reads them back, using the current value as the default for any key that is missing.
 * Because of that, the constructor's values (for example 1500 gold) are what a first launch ends
 * up with. PreStage starts a new stage: it clears buildings, reservations and resident counts but
 * keeps gold, diamonds, unlocks and cumulative totals.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using UniRx;

[Serializable]
public class GamePlayModel
{

    [SerializeField]
    public ReactiveProperty<long> tapCount;

    /// <summary>
    /// BigInteger so that gold cannot overflow; it is saved as a decimal string and read back with
    /// BigInteger.Parse.
    /// </summary>
    [SerializeField]
    public ReactiveProperty<BigInteger> gold;
        
    [SerializeField]
    public ReactiveProperty<BigInteger> gdp;

    [SerializeField]
    public ReactiveProperty<int> preStageCount;

    [SerializeField]
    public ReactiveProperty<long> diamond;

    /// <summary>
    /// Saved and restored like gold, and left unchanged by PreStage.
    /// </summary>
    public ReactiveProperty<BigInteger> collectGold;

    /// <summary>
    /// Not written by Store or read by Restore, so it starts at 0 on every launch.
    /// </summary>
    public ReactiveProperty<int> reservedBuildingCount;

    /// <summary>
    /// Only ever raised: Store and PreStage write it when the current resident total is higher.
    /// </summary>
    [SerializeField]
    public ReactiveProperty<BigInteger> topResident;

    [SerializeField]
    public List<int> unlockedPolicyType = new List<int>();

    [SerializeField]
    public ReactiveProperty<int> loginBonusCount;

    /// <summary>
    /// Keyed by resident id. Restore merges into this dictionary rather than replacing it, and
    /// PreStage zeroes and locks each entry without removing it.
    /// </summary>
    [SerializeField]
    public Dictionary<int, ResidentObject> resident = new Dictionary<int, ResidentObject>();

    //建設済みの建物のリスト
    [SerializeField]
    public List<BuildingObject> buildings = new List<BuildingObject>();


	/// <summary>
	/// Not saved by Store or restored by Restore.
	/// </summary>
	[SerializeField]
	public Dictionary<int, Building> buildingMap = new Dictionary<int, Building>();

	//予約した建物のリスト
	[SerializeField]
	public List<BuildingReserveModel> reservedBuildingIds = new List<BuildingReserveModel>();

	//イベント用の予約した住民数リスト
	[SerializeField]
	public List<long> reserveResidentToGiftEvent = new List<long>();

	//イベント用の予約した住民数リスト
	[SerializeField]
	public List<ReserveResident> reserveResidentToGiftEventDic = new List<ReserveResident>();

    //解放条件と解放される建物
    //key:resident_id value:List -> resident_dance_kind
    public Dictionary<int, List<int>> residentUnlockBuildingDictionary = new Dictionary<int, List<int>>();

    //建物解放データ
    //key:building_id
    public Dictionary<int, BuildingObject> unlockBuildingIds = new Dictionary<int, BuildingObject>();

    /// <summary>
    /// Lifetime totals that PreStage leaves alone; each one has its own PlayerPrefs key.
    /// </summary>
    [SerializeField]
    public ReactiveProperty<long> cumulativePopulation;

    [SerializeField]
    public ReactiveProperty<long> cumulativeTapCount;

    [SerializeField]
    public ReactiveProperty<long> cumulativeBuildingConstructCount;

    [SerializeField]
    public ReactiveProperty<long> cumulativeGiftCount;

    [SerializeField]
    public ReactiveProperty<BigInteger> cumulativeGoldCount;

    /// <summary>
    /// Not saved or restored in this class.
    /// </summary>
    public Dictionary<int, Dictionary<int, bool>> unlockResidentDictionary = new Dictionary<int, Dictionary<int, bool>>();

    //建物解放解放数量データ
    public Dictionary<int, List<UncapBuildingModel.Cap>> uncapBuildingDictionary = new Dictionary<int, List<UncapBuildingModel.Cap>>();

    //建物の建設回数データ。建物を削除したら 0 に戻る値もある
    public Dictionary<int, int> buildingCounterDictionary = new Dictionary<int, int>();

    /// <summary>
    /// Its seven counters are saved as separate achievementStatus_ int keys.
    /// </summary>
    public AchievementStatus achievementStatus = new AchievementStatus();

    /// <summary>
    /// Private so that every change goes through the methods below, which emit on the stream.
    /// </summary>
    private Dictionary<int, bool> newlyUnlockedBuildingIds = new Dictionary<int, bool>();
    /// <summary>
    /// Emits the dictionary's entry count, not the id that changed.
    /// </summary>
    private Subject<int> newlyUnlockedBuildingIdsStream = new Subject<int>();
    public IObservable<int> newlyUnlockedBuildingIdsStreamObserver
    {
        get { return newlyUnlockedBuildingIdsStream.AsObservable(); }
    }

    /// <summary>
    /// Not saved; PreStage replaces it with a new property set to 0.
    /// </summary>
    public ReactiveProperty<float> autoTapRemainDuration;

    [SerializeField]
    public ReactiveProperty<long> maxTotalResident;

    [SerializeField]
    public ReactiveProperty<long> maxTotalTapCount;

    [SerializeField]
    public ReactiveProperty<int> selectedPolicyType;

    /// <summary>
    /// Stays default(DateTime) until Restore finds a saved value or ResetLoginDate sets it.
    /// </summary>
    private DateTime lastIngameDate;

    public GamePlayModel()
    {
        tapCount = new LongReactiveProperty(0L);
        gold = new ReactiveProperty<BigInteger>(1500);
        gdp = new ReactiveProperty<BigInteger>(0);
        autoTapRemainDuration = new ReactiveProperty<float>(0);
        preStageCount = new ReactiveProperty<int>(0);
        collectGold = new ReactiveProperty<BigInteger>(0);
		diamond = new ReactiveProperty<long>(0);
        reservedBuildingCount = new ReactiveProperty<int>(0);
        topResident = new ReactiveProperty<BigInteger>(0);
        maxTotalResident = new ReactiveProperty<long>(0);
        maxTotalTapCount = new ReactiveProperty<long>(0);
        cumulativePopulation = new LongReactiveProperty(0);
        // Copies tapCount's starting value of 0. In the same way, cumulativeGoldCount below starts
        // at gold's 1500, so the starting gold counts toward the lifetime total.
        cumulativeTapCount = new LongReactiveProperty(tapCount.Value);
        cumulativeBuildingConstructCount = new LongReactiveProperty(0);
        cumulativeGiftCount = new LongReactiveProperty(0);
        cumulativeGoldCount = new ReactiveProperty<BigInteger>(gold.Value);
        selectedPolicyType = new ReactiveProperty<int>(0);
        loginBonusCount = new ReactiveProperty<int>(0);

    }

    /// <summary>
    /// Disposes the reactive properties that are listed and each building, then empties the
    /// collections.
    /// </summary>
    ~GamePlayModel()
    {
        tapCount.Dispose();
        gold.Dispose();
        gdp.Dispose();
        diamond.Dispose();
        preStageCount.Dispose();
        collectGold.Dispose();
        reservedBuildingCount.Dispose();
        topResident.Dispose();
        maxTotalResident.Dispose();
        maxTotalTapCount.Dispose();
        selectedPolicyType.Dispose();
        loginBonusCount.Dispose();

        buildings.ForEach(element =>
        {
            element.Dispose();
        });

        buildings.Clear();
        resident.Clear();
		reservedBuildingIds.Clear();
		reserveResidentToGiftEvent.Clear();
        reserveResidentToGiftEventDic.Clear();
		unlockBuildingIds.Clear();
        newlyUnlockedBuildingIds.Clear();
        unlockedPolicyType.Clear();
    }

    /// <summary>
    /// Writes every persisted value at once. Keys must match those in Restore exactly, or the value
    /// silently falls back to its default on load.
    /// </summary>
    public void Store()
    {

        PreviewLabs.PlayerPrefs.SetInt("preStageCount", preStageCount.Value);
        PreviewLabs.PlayerPrefs.SetLong("tapCount", tapCount.Value);
        PreviewLabs.PlayerPrefs.SetString("gold", gold.Value.ToString());
        PreviewLabs.PlayerPrefs.SetString("gdp", gdp.Value.ToString());
        PreviewLabs.PlayerPrefs.SetLong("diamond", diamond.Value);

        // JsonUtility cannot serialize a top-level list or a Dictionary, hence the Serialization
        // wrappers around each collection.
        string json = JsonUtility.ToJson(new Serialization<BuildingObject>(buildings));
		PreviewLabs.PlayerPrefs.SetString("buildings", json);

        json = JsonUtility.ToJson(new Serialization<int, ResidentObject>(resident));
		PreviewLabs.PlayerPrefs.SetString("resident", json);

        json = JsonUtility.ToJson(new Serialization<BuildingReserveModel>(reservedBuildingIds));
		PreviewLabs.PlayerPrefs.SetString("reservedBuildingIds", json);
        PreviewLabs.PlayerPrefs.SetString("collectGold", collectGold.Value.ToString());

        PreviewLabs.PlayerPrefs.SetInt("selectedPolicyType", selectedPolicyType.Value);

        PreviewLabs.PlayerPrefs.SetInt("loginBonusCount", loginBonusCount.Value);

        // ToBinary keeps the DateTime's Kind with its ticks; Restore reverses it with
        // Convert.ToInt64 and DateTime.FromBinary.
        PreviewLabs.PlayerPrefs.SetString("lastIngameDate", lastIngameDate.ToBinary().ToString());

        json = JsonUtility.ToJson(new Serialization<ReserveResident>(reserveResidentToGiftEventDic));
        PreviewLabs.PlayerPrefs.SetString("reserveResidentToGiftEventDic", json);

        json = JsonUtility.ToJson(new Serialization<int, BuildingObject>(unlockBuildingIds));
        PreviewLabs.PlayerPrefs.SetString("unlockBuildingIds", json);

        json = JsonUtility.ToJson(new Serialization<int, bool>(newlyUnlockedBuildingIds));
        PreviewLabs.PlayerPrefs.SetString("newlyUnlockedBuildingIds", json);

        json = JsonUtility.ToJson(new Serialization<int>(unlockedPolicyType));
        PreviewLabs.PlayerPrefs.SetString("unlockedPolicyType", json);

        // With topResident at 100 and a total of 150, it becomes 150 and is saved. With a total of
        // 90, neither the value nor its key is touched here.
        if (ResidentModelUtils.GetTotalResidentCount() > topResident.Value)
        {
            topResident.Value = ResidentModelUtils.GetTotalResidentCount();
            PreviewLabs.PlayerPrefs.SetString("TopResident", topResident.Value.ToString());
        }

        PreviewLabs.PlayerPrefs.SetLong("maxTotalResident", maxTotalResident.Value);
        PreviewLabs.PlayerPrefs.SetLong("maxTotalTapCount", maxTotalTapCount.Value);

        PreviewLabs.PlayerPrefs.SetLong("cumulativePopulation", cumulativePopulation.Value);
        PreviewLabs.PlayerPrefs.SetLong("cumulativeTapCount", cumulativeTapCount.Value);
        PreviewLabs.PlayerPrefs.SetLong("cumulativeBuildingConstructCount", cumulativeBuildingConstructCount.Value);
        PreviewLabs.PlayerPrefs.SetLong("cumulativeGiftCount", cumulativeGiftCount.Value);
        PreviewLabs.PlayerPrefs.SetString("cumulativeGoldCount", cumulativeGoldCount.Value.ToString());

        PreviewLabs.PlayerPrefs.SetInt("achievementStatus_populationCity", achievementStatus.populationCity);
        PreviewLabs.PlayerPrefs.SetInt("achievementStatus_prestigeCount", achievementStatus.prestigeCount);
        PreviewLabs.PlayerPrefs.SetInt("achievementStatus_cumulativeBuildingConstructCount", achievementStatus.cumulativeBuildingConstructCount);
        PreviewLabs.PlayerPrefs.SetInt("achievementStatus_cumulativeGiftCount", achievementStatus.cumulativeGiftCount);
        PreviewLabs.PlayerPrefs.SetInt("achievementStatus_cumulativeGoldCount", achievementStatus.cumulativeGoldCount);
        PreviewLabs.PlayerPrefs.SetInt("achievementStatus_cumulativePopulation", achievementStatus.cumulativePopulation);
        PreviewLabs.PlayerPrefs.SetInt("achievementStatus_cumulativeTapCount", achievementStatus.cumulativeTapCount);
    }

    public void Pause()
    {
    }


    /// <summary>
    /// Starts the next stage: adds one to preStageCount and clears tap count, GDP, auto-tap time,
    /// policy, buildings, reservations, counters and newly-unlocked flags.
    /// </summary>
    public void PreStage()
    {
        preStageCount.Value++;

        Debug.Log("PreStage count:" + preStageCount.Value);


        // These assign new property instances rather than setting Value, so subscribers to the old
        // instances get no update. Code that resets them must subscribe again after this call.
        tapCount = new LongReactiveProperty(0);
        gdp = new ReactiveProperty<BigInteger>(0);
        autoTapRemainDuration = new ReactiveProperty<float>(0);

        selectedPolicyType.Value = 0;

        // Records the resident peak before the loop below sets every count to 0, which would
        // otherwise lose it.
        if (ResidentModelUtils.GetTotalResidentCount() > topResident.Value)
        {
            topResident.Value = ResidentModelUtils.GetTotalResidentCount();
            PreviewLabs.PlayerPrefs.SetString("TopResident", topResident.Value.ToString());
        }

        foreach (KeyValuePair<int, ResidentObject> item in resident)
        {
            item.Value.count = 0;
            item.Value.isLocked = true;
        }

        // Disposing each building emits it on its destroy stream before the list is cleared.
        buildings.ForEach(_building =>
        {
            _building.Dispose();
        });

        buildings.Clear();
        reservedBuildingIds.Clear();

        // Cleared, not saved: Restore clears it too, so build counts are per session and per
        // stage.
        buildingCounterDictionary.Clear();

        newlyUnlockedBuildingIds.Clear();
    }

    /// <summary>
    /// Loads the master tables only when they are empty, so it is safe to call more than once; a
    /// table that has already been filled is never reloaded.
    /// </summary>
    public void ResetMasterModel()
    {
        if (residentUnlockBuildingDictionary.Count == 0)
        {
            residentUnlockBuildingDictionary = SingletonScriptableObject<MST_ResidentConst>.Instance.GetResidentUnlockBuildingDictionary();
        }

        if (uncapBuildingDictionary.Count == 0)
        {
            uncapBuildingDictionary = SingletonScriptableObject<MST_ResidentConst>.Instance.GetUncapBuildingDictionary();
        }
    }

    /// <summary>
    /// Each scalar falls back to its current value, so a missing key keeps the constructor's
    /// default. For example, a new player's gold stays at 1500.
    /// </summary>
    public void Restore()
    {
        preStageCount.Value = PreviewLabs.PlayerPrefs.GetInt("preStageCount", preStageCount.Value);
        tapCount.Value = PreviewLabs.PlayerPrefs.GetLong("tapCount", tapCount.Value);
        gold.Value = BigInteger.Parse(PreviewLabs.PlayerPrefs.GetString("gold", gold.Value.ToString()));
        gdp.Value = BigInteger.Parse(PreviewLabs.PlayerPrefs.GetString("gdp", gdp.Value.ToString()));
        collectGold.Value = BigInteger.Parse(PreviewLabs.PlayerPrefs.GetString("collectGold", collectGold.Value.ToString()));
        diamond.Value = PreviewLabs.PlayerPrefs.GetLong("diamond", diamond.Value);
        // Not persisted, so it always starts empty after a load.
        buildingCounterDictionary.Clear();
		topResident.Value = BigInteger.Parse(PreviewLabs.PlayerPrefs.GetString("TopResident", topResident.Value.ToString()));
        selectedPolicyType.Value = PreviewLabs.PlayerPrefs.GetInt("selectedPolicyType", selectedPolicyType.Value);
        loginBonusCount.Value = PreviewLabs.PlayerPrefs.GetInt("loginBonusCount", loginBonusCount.Value);

        // Without the key, lastIngameDate stays as it was, which on a fresh model is
        // default(DateTime).
        if (PreviewLabs.PlayerPrefs.HasKey("lastIngameDate"))
        {
            string lastIngameDateString = PreviewLabs.PlayerPrefs.GetString("lastIngameDate");
            lastIngameDate = DateTime.FromBinary(Convert.ToInt64(lastIngameDateString));
        }

        string json;
        if (PreviewLabs.PlayerPrefs.HasKey("buildings"))
        {
            json = PreviewLabs.PlayerPrefs.GetString("buildings");
            // Each deserialized entry is passed through the copy constructor, which fires state
            // and age on the new instance's fresh streams.
            List<BuildingObject> _buildings = JsonUtility.FromJson<Serialization<BuildingObject>>(json).ToList();
            buildings.Clear();
            _buildings.ForEach(_src =>
            {
                buildings.Add(new BuildingObject(_src));
            });
        }

        if (PreviewLabs.PlayerPrefs.HasKey("reservedBuildingIds"))
        {
            json = PreviewLabs.PlayerPrefs.GetString("reservedBuildingIds");
            List<BuildingReserveModel> _reservedBuildingIds = JsonUtility.FromJson<Serialization<BuildingReserveModel>>(json).ToList();
            reservedBuildingIds.Clear();
            _reservedBuildingIds.ForEach(_src =>
            {
                reservedBuildingIds.Add(_src);
            });
        }

        // Read here only so the block below can move it into the policy-keyed list; Store never
        // writes this key. This block must run before that one.
        if (PreviewLabs.PlayerPrefs.HasKey("reserveResidentToGiftEvent"))
        {
            json = PreviewLabs.PlayerPrefs.GetString("reserveResidentToGiftEvent");
            List<long> _reserveResidentToGiftEvent = JsonUtility.FromJson<Serialization<long>>(json).ToList();
            reserveResidentToGiftEvent.Clear();
            _reserveResidentToGiftEvent.ForEach(_src =>
            {
                reserveResidentToGiftEvent.Add(_src);
            });
        }


        // After loading, entries from the separate list are moved under policyId 0. For example, a
        // saved list [3, 5] with no policyId 0 entry appends a new ReserveResident {policyId 0,
        // list [3, 5]}. The separate list is then cleared and its key deleted.
        if (PreviewLabs.PlayerPrefs.HasKey("reserveResidentToGiftEventDic"))
        {
            json = PreviewLabs.PlayerPrefs.GetString("reserveResidentToGiftEventDic");
            List<ReserveResident> _reserveResidentToGiftEventDic = JsonUtility.FromJson<Serialization<ReserveResident>>(json).ToList();
            reserveResidentToGiftEventDic.Clear();
            _reserveResidentToGiftEventDic.ForEach(_src =>
            {
                reserveResidentToGiftEventDic.Add(_src);
            });

            if (reserveResidentToGiftEvent.Count > 0)
            {
                List<long> _reserveList = new List<long>(reserveResidentToGiftEvent);
                // FirstOrDefault returns null when no entry has policyId 0, which selects the
                // create branch.
                ReserveResident _reserve = reserveResidentToGiftEventDic.Where(x => x.policyId == 0).FirstOrDefault();
                if (_reserve != null)
                {
                    _reserve.reserveResidentList = _reserveList;
                }
                else
                {
                    _reserve = new ReserveResident();
                    _reserve.policyId = 0;
                    _reserve.reserveResidentList = _reserveList;
                    reserveResidentToGiftEventDic.Add(_reserve);

                }


                reserveResidentToGiftEvent.Clear();
                PreviewLabs.PlayerPrefs.DeleteKey("reserveResidentToGiftEvent");
            }
            else
            {
                // The key is deleted even when its list was empty, so this step happens only once.
                PreviewLabs.PlayerPrefs.DeleteKey("reserveResidentToGiftEvent");
            }
        }

        if (PreviewLabs.PlayerPrefs.HasKey("unlockedPolicyType"))
        {
            json = PreviewLabs.PlayerPrefs.GetString("unlockedPolicyType");
            List<int> _unlockedPolicyType = JsonUtility.FromJson<Serialization<int>>(json).ToList();
            unlockedPolicyType.Clear();
            _unlockedPolicyType.ForEach(_src =>
            {
                unlockedPolicyType.Add(_src);
            });
        }

        // Merges rather than replaces: an existing entry is updated in place with ShallowCopy, an
        // unknown key gets a new ResidentObject, and entries missing from the save are left
        // untouched.
        if (PreviewLabs.PlayerPrefs.HasKey("resident"))
        {
            json = PreviewLabs.PlayerPrefs.GetString("resident");
            var _resident = JsonUtility.FromJson<Serialization<int,ResidentObject>>(json).ToDictionary();
            foreach(var _residentPair in _resident)
            {
                ResidentObject foundObj = null;
                if (resident.TryGetValue(_residentPair.Key, out foundObj))
                {
                    foundObj.ShallowCopy(_residentPair.Value);
                }
                else
                {
                    resident.Add(_residentPair.Key,new ResidentObject(_residentPair.Value));
                }
            }
        }

        // Cleared and rebuilt through the BuildingObject copy constructor, like buildings above.
        if (PreviewLabs.PlayerPrefs.HasKey("unlockBuildingIds"))
        {
            json = PreviewLabs.PlayerPrefs.GetString("unlockBuildingIds");
            var _unlockBuildingIds = JsonUtility.FromJson<Serialization<int, BuildingObject>>(json).ToDictionary();
			unlockBuildingIds.Clear();
            foreach (var _unlockBuilding in _unlockBuildingIds)
            {
                unlockBuildingIds.Add(_unlockBuilding.Key, new BuildingObject(_unlockBuilding.Value));
            }
        }

        // Filled directly without emitting on the stream, so subscribers are not told about
        // restored entries.
        if (PreviewLabs.PlayerPrefs.HasKey("newlyUnlockedBuildingIds"))
        {
            json = PreviewLabs.PlayerPrefs.GetString("newlyUnlockedBuildingIds");
            var _newlyUnlockedBuildingIds = JsonUtility.FromJson<Serialization<int, bool>>(json).ToDictionary();
            newlyUnlockedBuildingIds.Clear();
            foreach (var _newlyUnlockedBuildingId in _newlyUnlockedBuildingIds)
            {
                newlyUnlockedBuildingIds.Add(_newlyUnlockedBuildingId.Key, _newlyUnlockedBuildingId.Value);
            }
        }

        // Read only after the collections, using the same current-value fallback as the scalars.
        maxTotalResident.Value = PreviewLabs.PlayerPrefs.GetLong("maxTotalResident", maxTotalResident.Value);
        maxTotalTapCount.Value = PreviewLabs.PlayerPrefs.GetLong("maxTotalTapCount", maxTotalTapCount.Value);

        cumulativePopulation.Value = PreviewLabs.PlayerPrefs.GetLong("cumulativePopulation", cumulativePopulation.Value);
        cumulativeTapCount.Value = PreviewLabs.PlayerPrefs.GetLong("cumulativeTapCount", cumulativeTapCount.Value);
        cumulativeBuildingConstructCount.Value = PreviewLabs.PlayerPrefs.GetLong("cumulativeBuildingConstructCount", cumulativeBuildingConstructCount.Value);
        cumulativeGiftCount.Value = PreviewLabs.PlayerPrefs.GetLong("cumulativeGiftCount", cumulativeGiftCount.Value);
        cumulativeGoldCount.Value = BigInteger.Parse(PreviewLabs.PlayerPrefs.GetString("cumulativeGoldCount", cumulativeGoldCount.Value.ToString()));

        achievementStatus.populationCity = PreviewLabs.PlayerPrefs.GetInt("achievementStatus_populationCity", achievementStatus.populationCity);
        achievementStatus.prestigeCount = PreviewLabs.PlayerPrefs.GetInt("achievementStatus_prestigeCount", achievementStatus.prestigeCount);
        achievementStatus.cumulativeBuildingConstructCount = PreviewLabs.PlayerPrefs.GetInt("achievementStatus_cumulativeBuildingConstructCount", achievementStatus.cumulativeBuildingConstructCount);
        achievementStatus.cumulativeGiftCount = PreviewLabs.PlayerPrefs.GetInt("achievementStatus_cumulativeGiftCount", achievementStatus.cumulativeGiftCount);
        achievementStatus.cumulativeGoldCount = PreviewLabs.PlayerPrefs.GetInt("achievementStatus_cumulativeGoldCount", achievementStatus.cumulativeGoldCount);
        achievementStatus.cumulativePopulation = PreviewLabs.PlayerPrefs.GetInt("achievementStatus_cumulativePopulation", achievementStatus.cumulativePopulation);
        achievementStatus.cumulativeTapCount = PreviewLabs.PlayerPrefs.GetInt("achievementStatus_cumulativeTapCount", achievementStatus.cumulativeTapCount);

    }

    public void Resume()
    {
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException on a duplicate key, so callers must check with
    /// GetNewlyUnlockedBuildingIdsKeyValue first.
    /// </summary>
    public void AddNewlyUnlockedBuildingIds(int _key, bool _value)
    {
        newlyUnlockedBuildingIds.Add(_key, _value);
        newlyUnlockedBuildingIdsStream.OnNext(newlyUnlockedBuildingIds.Count);
    }

    /// <summary>
    /// Returns null for an unknown id, which keeps "not unlocked" apart from a stored false.
    /// </summary>
    public bool? GetNewlyUnlockedBuildingIdsKeyValue(int _key)
    {
        return newlyUnlockedBuildingIds.ContainsKey(_key) ? (bool?)newlyUnlockedBuildingIds[_key] : null;
    }

    /// <summary>
    /// Does nothing for an unknown id or for an unchanged value, so the stream fires only on a real
    /// flip.
    /// </summary>
    public void SetNewlyUnlockedBuildingIdsValue(int _key, bool _value)
    {
        if (newlyUnlockedBuildingIds.ContainsKey(_key) && newlyUnlockedBuildingIds[_key] != _value)
        {
            newlyUnlockedBuildingIds[_key] = _value;
            newlyUnlockedBuildingIdsStream.OnNext(newlyUnlockedBuildingIds.Count);
        }
    }

    /// <summary>
    /// The action must not add or remove entries, because changing the dictionary during foreach
    /// throws.
    /// </summary>
    public void ForeachNewlyUnlockedBuildingIds(Action<int, bool> _action)
    {
        foreach(var keyvalue in newlyUnlockedBuildingIds)
        {
            _action.Invoke(keyvalue.Key, keyvalue.Value);
        }
    }

    /// <summary>
    /// Returns a copy, so callers can change the dictionary while iterating over the result.
    /// </summary>
    public List<int> GetNewlyUnlockedBuildingIdsKeys()
    {
        return new List<int>(newlyUnlockedBuildingIds.Keys);
    }

    /// <summary>
    /// Returns true unconditionally; GetLastLoginDate returns default(DateTime) if no date was
    /// restored or set.
    /// </summary>
    public bool HasLastLoginDate()
    {
        return true;
    }

    public DateTime GetLastLoginDate()
    {
        return lastIngameDate;
    }

    /// <summary>
    /// Uses local time; Store persists it through ToBinary.
    /// </summary>
    public void ResetLoginDate()
    {
        lastIngameDate = DateTime.Now;
    }

    // GarleroGameDev.Models.BuildingObjectの削除通知
    private Subject<GarleroGameDev.Models.BuildingObject> destroyBuildingStream = new Subject<GarleroGameDev.Models.BuildingObject>();

    /// <summary>
    /// Each call filters the shared stream down to items equal under == to the given object.
    /// </summary>
    public IObservable<GarleroGameDev.Models.BuildingObject> OnDestroyBuildingObservable(GarleroGameDev.Models.BuildingObject _buildingObject)
    {
        return destroyBuildingStream.Where(_building => _building == _buildingObject);
    }
}
