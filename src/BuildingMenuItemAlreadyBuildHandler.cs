/*
 * Extends the not-yet-built item handler with a built building's resident count and the number the
 * player owns, read from the game model after the base bindings are applied.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class BuildingMenuItemAlreadyBuildHandler : BuildingMenuItemYetBuildHandler
{
    protected Text residentCount;
    protected Text buildingCount;

    public override void Init()
    {
        base.Init();
        residentCount = transform.FindChild("Panel/Detail/Count/ObjeValue").GetComponent<Text> ();
        buildingCount = transform.FindChild("Panel/Detail/Count/Value").GetComponent<Text> ();
    }

    public override void SetBindings(Tuple<Building, BuildingMenuItemUtility.BuildingItemType> _item, System.Action<int> _callback)
    {
        base.SetBindings(_item, _callback);

        GamePlayModel model = GamePlayContext.Instance.model;

        // 「人口」
        residentCount.text = _item.Item1.residentCount.ToString("#,0");

        int count = 0;
        // If the model has no count for this building id, the count text keeps its previous value.
        if (model.buildingCounterDictionary.TryGetValue(_item.Item1.buildingId, out count))
        {
            buildingCount.text = count.ToString();
        }
    }
}
