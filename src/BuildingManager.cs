/*
 * Places buildings on grid cells and tracks them. A building id is resolved to a prefab through a
 * name-keyed cache that is filled lazily from Resources. The instance goes under a parent
 * transform at the grid's under position and is recorded in a list and in a dictionary keyed by
 * under-grid index. Each placement adds the building's mass to a running total that raises the
 * camera level. Init must run before any placement, since it sets the parent and the camera
 * controller that placement and mass counting use.
 */
using GarleroGameDev.Models;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.Rendering;

public class BuildingManager : BaseView
{
    /// <summary>
    /// Running sum of the masses of placed buildings. ClearBuildingInfo does not reset it; only
    /// ResetUsedMassCount does.
    /// </summary>
    [SerializeField]
    private int usedMassCount;

    /// <summary>
    /// Keyed by under-grid index; when two buildings share an index, only the first one is kept
    /// here.
    /// </summary>
    [SerializeField]
    private Dictionary<Vector2, BuildingHandler> buildingListDic = new Dictionary<Vector2, BuildingHandler>();
    [SerializeField]
    private List<BuildingHandler> buildingList = new List<BuildingHandler>();

    public Transform building_parent;

    private CameraController cameraController;
    
    /// <summary>
    /// Loaded prefabs keyed by resource name such as "Building_12", so each prefab is loaded from
    /// Resources once.
    /// </summary>
    private Dictionary<string, GameObject> buildingPool = new Dictionary<string, GameObject>();

    /// <summary>
    /// Smoke prefabs keyed 1 to 3, filled by LoadSmokeRC during Init.
    /// </summary>
    public Dictionary<int, GameObject> smokeRC = new Dictionary<int, GameObject>();

    public override void Init()
    {
        // Fallback lookup of the parent path, relative to this object's own parent.
        if (building_parent == null)
        {
            building_parent = transform.parent.FindChild("_Game/_Map/_Building");
        }

        // Camera.main must carry a CameraController, because placement and CountupUsedMass both
        // use it.
        cameraController = Camera.main.transform.GetComponent<CameraController>();
        LoadSmokeRC();
    }

    public override void NotifyDestroy()
    {
        ClearBuildingInfo();
        base.NotifyDestroy();
        // The pool and smoke dictionaries are emptied before UnloadUnusedAssets, so that they no
        // longer hold references to the cached prefabs and those assets can be released.
        buildingPool.Clear();
        smokeRC.Clear();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// for composite map.
    /// </summary>
    /// <param name="_compositeBuildingId"></param>
    /// <param name="_grid"></param>
    public void CompositeBuilding(int _compositeBuildingId, GridHandler _grid)
    {
        StartCoroutine(CompositeBuildingStart(_compositeBuildingId, _grid));
    }

    IEnumerator CompositeBuildingStart(int _compositeBuildingId, GridHandler _grid)
    {
        // The first delay runs before placement; the second one comes before taps are switched
        // back on.
        yield return new WaitForSeconds(0.6f);

        var buildingModel = SingletonScriptableObject<MST_BuildingConst>.Instance.GetBuildingMstDataByBuildingId(_compositeBuildingId);
        var _compositeBuilding = new BuildingObject(_compositeBuildingId, _grid.GetGridIndexNo(), _grid.GetGridPosition());
        // When no master data matches the id, the coroutine logs an error and ends without placing
        // anything or charging gold.
        if (buildingModel == null) { Debug.LogError("Error! Not found building id.[building id :" + _compositeBuildingId + "]"); yield break; }
        _compositeBuilding.ShallowCopy(buildingModel);
        var _handler = InitBuildingHandler(_grid, _compositeBuilding);
        _handler.SetBindings(_compositeBuilding);
        
        // The object and its handler reach the game service only after placement, once the handler
        // is bound.
        GamePlayContext.Instance.service.DecrementGoldWithNewBuilding(_compositeBuilding);

        GamePlayContext.Instance.service.AddBuildings(_compositeBuilding, _handler);

        GamePlayContext.Instance.service.SubscribeTapDownUntileBuildComplete(_compositeBuilding);

        yield return new WaitForSeconds(0.6f);
        GamePlayContext.Instance.view.SetTapSwitch(TapState.TapOn);
    }

    public BuildingHandler InitBuildingHandler(GridHandler _grid, BuildingObject _buildingObject)
    {
        var buildingHandler = CreateNewBuilding(_buildingObject.buildingId, building_parent);
        _grid.PossessGrid();
        // A missing prefab returns null before the building is recorded, counted or unlocked.
        if (buildingHandler == null) { return null; }
        buildingHandler.CopyBuildingParameter(_buildingObject);

        buildingHandler.SetUnderGridIndexNo(_grid.GetUnderGridIndexNo());
        buildingHandler.SetAroundGridIndexNo();
        buildingHandler.transform.position = _grid.GetUnderGridPosition();

        // The list keeps every placed building in order; GetLastBuilding relies on that order.
        buildingList.Add(buildingHandler);
        if (buildingListDic.ContainsKey(_grid.GetUnderGridIndexNo()) == false)
        {
            buildingListDic.Add(_grid.GetUnderGridIndexNo(), buildingHandler);
        }
        
        // During a game-data load the building is restored with LoadBuilding; otherwise it plays
        // its opening animation. In both cases the camera moves to it.
        if(GamePlayContext.Instance.view.IsGameDataLoad())
        {
            buildingHandler.LoadBuilding();
            cameraController.SetCameraNextPosition(buildingHandler.transform.position);
        }else
        {
            buildingHandler.PlayOpenAnimation();
            cameraController.SetCameraNextPosition(buildingHandler.transform.position);
        }

        CountupUsedMass(_buildingObject.mass);

        // The first placement of an id records it as unlocked. It is flagged as newly unlocked
        // only when no flag entry exists yet.
        if(GamePlayContext.Instance.model.unlockBuildingIds.ContainsKey(_buildingObject.buildingId) == false)
        {
            GamePlayContext.Instance.model.unlockBuildingIds.Add(_buildingObject.buildingId, _buildingObject);
            if(GamePlayContext.Instance.model.GetNewlyUnlockedBuildingIdsKeyValue(_buildingObject.buildingId) == null)
            {
                GamePlayContext.Instance.model.AddNewlyUnlockedBuildingIds(_buildingObject.buildingId, true);
            }
        }
        return buildingHandler;
    }

    public List<BuildingHandler> GetBuildingList()
    {
        return buildingList;
    }

    public Dictionary<Vector2, BuildingHandler> GetBuildingListDic()
    {
        return buildingListDic;
    }

    public BuildingHandler GetLastBuilding()
    {
        int buildingCount = buildingList.Count;

        // Returns null when nothing has been placed.
        if (buildingCount == 0){ return null; }

        return buildingList[buildingCount - 1];
    }

    //for load game data.
    public void ClearBuildingInfo()
    {
        //Clear building info
        if (buildingListDic != null)
        {
            // Only the tracking collections are emptied; the building GameObjects and the used
            // mass stay as they are.
            buildingListDic.Clear();
        }
        if (buildingList != null)
        {
            buildingList.Clear();
        }
    }

    public void CountupUsedMass(int _mass)
    {
        usedMassCount += _mass;
        // Thresholds are checked from highest to lowest. For example, a total of 49 plus mass 1
        // gives 50 and sets Level_3, while a total below 5 leaves the camera state unchanged.
        if (usedMassCount >= 200)
        {
            cameraController.UpdateCameraState(CameraState.Level_4);
        }else if (usedMassCount >= 50)
        {
            cameraController.UpdateCameraState(CameraState.Level_3);
        }else if (usedMassCount >= 5)
        {
            cameraController.UpdateCameraState(CameraState.Level_2);
        }
    }

    public void ResetUsedMassCount()
    {
        usedMassCount = 0;
        cameraController.ResetCameraState();
    }

    public BuildingHandler CreateNewBuilding(int _buildingId, Transform _parent)
    {
        // Id 12 gives the name "Building_12", which is loaded from "InGame/Building/Building_12".
        var prefab = GetBuildingRCFromPool("Building_" + _buildingId);
        if(prefab == null)
        {
            Debug.LogError("not found building resource:" + _buildingId);
            return null;
        }

        GameObject newBuilding = Instantiate(prefab) as GameObject;
        if (_parent != null)
        {
            // Passing false keeps the prefab's local transform relative to the new parent instead
            // of its world position.
            newBuilding.transform.SetParent(_parent, false);
        }
        return newBuilding.GetComponent<BuildingHandler>();
    }

    void AddToBuildingRCPool(string _buildingName, GameObject _builingRC)
    {
        // Dictionary.Add throws on a duplicate key; this is called only after a ContainsKey miss.
        buildingPool.Add(_buildingName, _builingRC);
    }

    GameObject GetBuildingRCFromPool(string _buildingName)
    {
        if(buildingPool.ContainsKey(_buildingName))
        {
            return buildingPool[_buildingName];
        }

        GameObject building_rc = Resources.Load("InGame/Building/" + _buildingName) as GameObject;
        AddToBuildingRCPool(_buildingName, building_rc);
        return building_rc;
    }

    void LoadSmokeRC()
    {
        // Loads Smoke_1 to Smoke_3. Add would throw if these keys were already present, and
        // NotifyDestroy clears them.
        for (int i = 1; i <= 3; i++)
        {
            GameObject smoke_rc = Resources.Load("InGame/Smoke/Smoke_" + i) as GameObject;
            smokeRC.Add(i, smoke_rc);
        }
    }

}
