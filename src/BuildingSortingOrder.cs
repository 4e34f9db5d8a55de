/*
 * Orders a building's sprites by screen height and reveals its parts in step with construction
 * progress. Awake collects the parts, which are the grandchildren of this transform. OnEnable
 * collects the sibling Grass and Smoke renderers. The sort methods then use the parent's y
 * position, so buildings lower on screen draw in front.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingSortingOrder : MonoBehaviour
{

    /// <summary>
    /// Sum of the grandchild counts, computed in Awake; it is also the most parts OpenBuildingParts
    /// can reveal.
    /// </summary>
    public int totalPartsCount;

    private SpriteRenderer[] buildingSprites;
    private List<Transform> buildingParts;

    /// <summary>
    /// Share of progress each part stands for: 1 / totalPartsCount.
    /// </summary>
    private float openPartsFactor;

    private SpriteRenderer[] grassSprites;

    private SpriteRenderer[] smokeSprites;

    void Awake()
    {
        GetTotalBuildingParts();
    }

    void OnEnable()
    {
        GetGrassSprites();
        GetSmokeSprites();
    }

    void OnDestroy()
    {
        buildingParts = null;
        buildingSprites = null;
        grassSprites = null;
    }

    void GetGrassSprites()
    {
        grassSprites = transform.parent.FindChild("Grass").GetComponentsInChildren<SpriteRenderer>(true);
    }

    void GetSmokeSprites()
    {
        // Smoke is optional; without it smokeSprites stays null and SortingSmoke does nothing.
        var smokeTrans = transform.parent.FindChild("Smoke");
        if (smokeTrans != null)
        {
            smokeSprites = smokeTrans.GetComponentsInChildren<SpriteRenderer>(true);
        }
    }

    void GetTotalBuildingParts()
    {
        buildingParts = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform item = transform.GetChild(i);

            totalPartsCount += item.childCount;

            for (int j = 0; j < item.childCount; j++)
            {
                // The list follows child, then grandchild, order, which is the order parts are
                // revealed in.
                buildingParts.Add(item.GetChild(j));
            }
        }
        openPartsFactor = 1.0f / totalPartsCount;
    }

    public void SortingGrassOrder()
    {
        Vector2 parentPos = transform.parent.position;

        // Example: parent y 2.0, sprite local y 0.1 and existing order 5 give floor(-1050) + 5 =
        // -1045. The offset is added to the renderer's current order, so each call shifts it
        // again.
        for (int i = 0, length = grassSprites.Length; i < length; i++)
        {
            //草原なので、z軸にローカルの位置分足す。
            grassSprites[i].sortingOrder = Mathf.FloorToInt(-(parentPos.y + grassSprites[i].transform.localPosition.y) * 500) + grassSprites[i].sortingOrder;
        }

    }

    void SortingOrder(Transform _part)
    {
        Vector2 parentPos = transform.parent.position;
        SpriteRenderer _rend = _part.GetComponent<SpriteRenderer>();
        _rend.sortingOrder = Mathf.FloorToInt(-parentPos.y * 500 + _rend.sortingOrder);
    }

    //３Ｄモデルの場合、全てのコンポーネントのオーダーをソートする。
    void SortingOrderAllComponents(Transform _part)
    {
        Vector2 parentPos = transform.parent.position;
        SpriteRenderer[] renders = _part.GetComponentsInChildren<SpriteRenderer>();

        for (int i = 0, length = renders.Length; i < length; i++)
        {
            renders[i].sortingOrder = Mathf.FloorToInt(-parentPos.y * 500) + renders[i].sortingOrder;
        }

    }

    public void SortingSmoke()
    {
        if (smokeSprites == null){ return; }

        Vector2 parentPos = transform.parent.position;

        for (int i = 0, length = smokeSprites.Length; i < length; i++)
        {
            smokeSprites[i].sortingOrder = Mathf.FloorToInt(-(parentPos.y + smokeSprites[i].transform.localPosition.y) * 500) + smokeSprites[i].sortingOrder;
        }

    }

    public void OpenBuildingParts(float _fillAmount = 0, Transform _constructing = null)
    {
        int partsCount = 0;
        // A fill of 0 reveals every part; otherwise the spent share sets the count, e.g. 10 parts
        // and a fill of 0.65 give floor(0.35 / 0.1) = 3.
        if (_fillAmount == 0){ partsCount = totalPartsCount; }
        else{ partsCount = Mathf.Clamp(Mathf.FloorToInt((1 - _fillAmount) / openPartsFactor), 0, totalPartsCount); }

        if (partsCount > 0)
        {
            ComponentUtils.SetActiveTransform(_constructing, false);
        }

        for (int i = 0; i < partsCount; i++)
        {
            // Parts that are already active are skipped, so their sorting order is offset only
            // once.
            if(buildingParts[i].gameObject.activeSelf) { continue; }

            ComponentUtils.SetActiveTransform(buildingParts[i], true);
            // A part without its own SpriteRenderer counts as a composite, and every renderer
            // beneath it is sorted.
            if (buildingParts[i].GetComponent<SpriteRenderer>() == null)
            {
                SortingOrderAllComponents(buildingParts[i]);
            }
            else
            {
                SortingOrder(buildingParts[i]);
            }
        }

    }

    public void SetBuildingLayerToUI()
    {
        int buildingParts_cout = buildingParts.Count;
        if (buildingParts_cout == 0) { return; }

        for (int i = 0; i < buildingParts_cout; i++)
        {
            //３Ｄモデルの場合、全てのコンポーネントのレイヤーを変える。
            foreach (SpriteRenderer _rend in buildingParts[i].GetComponentsInChildren<SpriteRenderer>(true))
            {
                // Inactive renderers are included, so parts not yet revealed also move to the HUD
                // layer.
                _rend.sortingLayerName = "HUD";
            }
        }
    }

}
