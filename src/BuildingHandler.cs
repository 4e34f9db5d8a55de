/*
 * Drives one placed building's view on the grid. Init caches child transforms and the animator.
 * CopyBuildingParameter and SetUnderGridIndexNo fill the shared BuildingParameter with the model,
 * the composite lists and the grid indices. SetBindings subscribes to the model, so age changes
 * refresh the gauge, reveal parts and play construction effects, and a state change to
 * BuildingComplete runs the completion sequence. The Play* methods start named animator states and
 * store one pending callback, which runs when the animation ends or after a fixed Invoke delay.
 * Init must run before SetBindings or any Play* method, since those use the cached gauge,
 * sortingOrder and animator.
 */
using GarleroGameDev.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class BuildingHandler : BaseView
{
    [HideInInspector]
    private AnimationChontroller animationController;

    private Animator animator;
    /// <summary>
    /// Single pending callback shared by every Play* method; a later call replaces one that has not
    /// yet run.
    /// </summary>
    private Action callback;

    [SerializeField]
    private BuildingParameter buildingParameter;

    [SerializeField]
    private List<Vector2> nearBuildings = new List<Vector2>();

    /// <summary>
    /// Grids beside each side of the building, keyed by direction; SetAroundGridIndexNo adds each
    /// key with Dictionary.Add, so running it twice on the same handler throws.
    /// </summary>
    private Dictionary<BuildingDirection, List<GridHandler>> aroundGridsInfo =
        new Dictionary<BuildingDirection, List<GridHandler>>();

    /// <summary>
    /// Ring of cells touching the building's footprint, without the four diagonal corners; filled
    /// by SetAroundGridIndexNoForAbsorbed.
    /// </summary>
    [SerializeField]
    private List<Vector2> aroundGridsMultiMass = new List<Vector2>();

    private Transform building, gauge;
    private Image gaugeBar;
    private Transform constructing;
    private Transform workingSmoke;
    public BuildingSortingOrder sortingOrder;

    private CameraController cameraController;                                                                                                              
    
    public override void Init()
    {
        InitAnimator();
        // Each lookup runs only while its reference is unset, so calling Init again reuses the
        // cached children. The gauge bar starts full and, like the scaffolding and smoke, stays
        // hidden until construction begins.
        if (building == null)
        {
            building = transform.FindChild("Building");
        }
        sortingOrder = building.GetComponent<BuildingSortingOrder>();
        if (gauge == null)
        {
            gauge = transform.FindChild("Gauge");
        }
        // The path is relative to the Gauge transform, so the Image sits at Gauge/Gauge/Bar under
        // this building.
        gaugeBar = gauge.FindChild("Gauge/Bar").GetComponent<Image>();
        gaugeBar.fillAmount = 1;
        ComponentUtils.SetActiveTransform(gauge, false);
        if (constructing == null)
        {
            constructing = transform.FindChild("Grass/Constructing");
        }
        ComponentUtils.SetActiveTransform(constructing, false);
        if (workingSmoke == null)
        {
            workingSmoke = transform.FindChild("Smoke");
        }
        ComponentUtils.SetActiveTransform(workingSmoke, false);
        if (cameraController == null)
        {
            cameraController = Camera.main.GetComponent<CameraController>();
        }
    }

    public void CopyBuildingParameter(BuildingObject _buildingObject)
    {
        buildingParameter.buildingModel = _buildingObject;
        buildingParameter.buildingState = _buildingObject.state;

        //合成建物アイテム取得
        buildingParameter.buildingSingleCompositeInfo = SingletonScriptableObject<MST_BuildingConst>.Instance.GetCompositeBuildingListByBuildingId(buildingParameter.buildingModel.buildingId, (int)BuildingCompositeRotation.Single);
        // Multi-tile composite info is looked up only for mass 1; for other masses the field keeps
        // its previous value, which IsMultiCompositeType then reads.
        if (buildingParameter.buildingModel.mass == 1)
        {
            buildingParameter.buildingMultiCompositeInfo = SingletonScriptableObject<MST_BuildingConst>.Instance.GetCompositeBuildingListByBuildingId(buildingParameter.buildingModel.buildingId, (int)BuildingCompositeRotation.Multiple);
        }
        buildingParameter.buildingAbsorbedInfo = SingletonScriptableObject<MST_BuildingConst>.Instance.GetCompositeBuildingListByBuildingId(buildingParameter.buildingModel.buildingId, (int)BuildingCompositeRotation.Absorbed);
    }

    public BuildingParameter GetBuildingParams()
    {
        return buildingParameter;
    }

    void LoadSmoke(int _mass = 1)
    {
        // smokeRC is indexed by mass, so each building size has its own prefab slot; every call
        // parents a new instance at this building's origin.
        var smoke_rc = Instantiate(GamePlayContext.Instance.view.buildingManager.smokeRC[_mass]);
        smoke_rc.transform.SetParent(transform, false);
        smoke_rc.transform.localPosition = Vector3.zero;
    }

    public void SetUnderGridIndexNo(Vector2 _gridIndexNo)
    {
        // The index must be stored first, because both derived lists below are computed from
        // GetUnderGridIndexNo.
        this.buildingParameter.underGridIndexNo = _gridIndexNo;
        SetNearGridsIndexNo();
        SetAroundGridIndexNoForAbsorbed();
    }

    public Vector2 GetUnderGridIndexNo()
    {
        return this.buildingParameter.underGridIndexNo;
    }

    public Vector2 GetUnderGridPosition()
    {
        // Casts the float index to int, dropping any fraction.
        return GridUtility.GetGridPositionByGridIndex((int)buildingParameter.underGridIndexNo.x, (int)buildingParameter.underGridIndexNo.y);
    }

    /// <summary>
    /// Around grids(single building composite).
    /// </summary>
    public void SetAroundGridIndexNo()
    {
        if (buildingParameter.buildingModel.mass > 1) { return; }

        List<GridHandler> aroundGrids = null;
        if (buildingParameter.buildingModel.mass == 1)
        {
            // Each side's neighbours are queried from the under-grid index with the building's
            // mass and stored under that direction for GetAroundGrids.
            aroundGrids = GridUtility.GetAroundGridList_UP(GetUnderGridIndexNo(), buildingParameter.buildingModel.mass);
            aroundGridsInfo.Add(BuildingDirection.Up, aroundGrids);

            aroundGrids = GridUtility.GetAroundGridList_RIGHT(GetUnderGridIndexNo(), buildingParameter.buildingModel.mass);
            aroundGridsInfo.Add(BuildingDirection.Right, aroundGrids);

            aroundGrids = GridUtility.GetAroundGridList_DOWN(GetUnderGridIndexNo(), buildingParameter.buildingModel.mass);
            aroundGridsInfo.Add(BuildingDirection.Down, aroundGrids);

            aroundGrids = GridUtility.GetAroundGridList_LEFT(GetUnderGridIndexNo(), buildingParameter.buildingModel.mass);
            aroundGridsInfo.Add(BuildingDirection.Left, aroundGrids);
        }
        else if (buildingParameter.buildingModel.mass == 2)
        {
            aroundGrids = GridUtility.GetAroundGridList_UP(GetUnderGridIndexNo(), buildingParameter.buildingModel.mass);
            aroundGridsInfo.Add(BuildingDirection.Up, aroundGrids);

            aroundGrids = GridUtility.GetAroundGridList_RIGHT(GetUnderGridIndexNo() + new Vector2(1, 0), buildingParameter.buildingModel.mass);
            aroundGridsInfo.Add(BuildingDirection.Right, aroundGrids);

            aroundGrids = GridUtility.GetAroundGridList_DOWN(GetUnderGridIndexNo() + new Vector2(1, 1), buildingParameter.buildingModel.mass);
            aroundGridsInfo.Add(BuildingDirection.Down, aroundGrids);

            aroundGrids = GridUtility.GetAroundGridList_LEFT(GetUnderGridIndexNo() + new Vector2(0, 1), buildingParameter.buildingModel.mass);
            aroundGridsInfo.Add(BuildingDirection.Left, aroundGrids);
        }
    }

    /// <summary>
    /// building composite.
    /// </summary>
    /// <returns></returns>
    public Dictionary<BuildingDirection, List<GridHandler>> GetAroundGrids()
    {
        return aroundGridsInfo;
    }

    public void SetNearGridsIndexNo()
    {
        // Example: mass 2 at (5,5) adds (3,5), (5,3), (7,5) and (5,7). Entries are appended, not
        // replaced, so each call grows the list by four before the sort.
        nearBuildings.Add(GetUnderGridIndexNo() + new Vector2(-buildingParameter.buildingModel.mass, 0)); //左 LEFT
        nearBuildings.Add(GetUnderGridIndexNo() + new Vector2(0, -buildingParameter.buildingModel.mass)); //下 DOWN
        nearBuildings.Add(GetUnderGridIndexNo() + new Vector2(buildingParameter.buildingModel.mass, 0)); //右 RIGHT
        nearBuildings.Add(GetUnderGridIndexNo() + new Vector2(0, buildingParameter.buildingModel.mass)); //上 TOP
        //近い順に並び変える
        nearBuildings = nearBuildings.OrderBy(x => Vector2.Distance(x, GridManager.centerGridPosition)).ToList();
    }

    public List<Vector2> GetNearGridsIndexNo()
    {
        return nearBuildings;
    }

    public void SetAroundGridIndexNoForAbsorbed()
    {
        int size = buildingParameter.buildingModel.mass;
        // Walks the (mass+2)-wide square around the footprint, skipping the interior and the four
        // corners; j offsets x and i offsets y. For mass 2 it visits 16 cells, skips 4 interior
        // and 4 corner cells, and adds 8; for mass 1 it adds 4.
        for (int j = -1; j <= size; j++)
        {
            for (int i = -1; i <= size; i++)
            {
                if ((j > -1 && j < size && i > -1 && i < size)
                    || (j == -1 && i == -1)
                    || (j == size && i == -1)
                    || (j == size && i == size)
                    || (j == -1 && i == size)
                    )
                { continue; }
                aroundGridsMultiMass.Add(GetUnderGridIndexNo() + new Vector2(j, i));
            }
        }
    }

    public List<Vector2> GetAroundGridIndexNoForAbsorbed()
    {
        return aroundGridsMultiMass;
    }

    public bool IsSameBuilding(int _otherBuildingId)
    {
        return _otherBuildingId == buildingParameter.buildingModel.buildingId;
    }

    public bool IsCompositeType()
    {
        // True when any of the three composite lists set by CopyBuildingParameter is non-empty.
        if (IsSingleCompositeType() || IsMultiCompositeType() || IsAbsorbeCompositeType())
        {
            return true;
        }

        return false;
    }

    public bool IsSingleCompositeType()
    {
        if (buildingParameter.buildingSingleCompositeInfo.Count == 0)  { return false; }
        return true;
    }

    public bool IsMultiCompositeType()
    {
        if (buildingParameter.buildingMultiCompositeInfo.Count == 0) { return false; }
        return true;
    }
    public bool IsAbsorbeCompositeType()
    {
        if (buildingParameter.buildingAbsorbedInfo.Count == 0) { return false;}
        return true;
    }

    //building list data from loading save data.
    public void LoadBuilding()
    {
        // Only re-sorts the grass renderers, which BuildingSortingOrder gathers in OnEnable.
        sortingOrder.SortingGrassOrder();
    }

    private void InitAnimator()
    {
        if (animator == null)
        {
            animator = transform.GetComponent<Animator>();
        }
        // The controller is created once around the cached animator; later calls run SetSmb on the
        // existing controller instead.
        if (animationController == null)
        {
            animationController = new AnimationChontroller(animator);
        }
        else { animationController.SetSmb(); }
    }

    public void PlayOpenAnimation(Action _callback = null)
    {
        EnableAnimator();
        // OpenActionEnd is passed as the third PlayAnimation argument and is what later runs the
        // stored callback.
        animationController.PlayAnimation(BuildingAnimationState.Construct.ToString(), null, OpenActionEnd, null);
        callback = _callback;
        // An unfinished building shows scaffolding and the gauge and is marked Building in the
        // local parameter only, not in the model.
        if (!IsConstructComplete())
        {
            ComponentUtils.SetActiveTransform(constructing, true);
            ComponentUtils.SetActiveTransform(gauge, true);
            buildingParameter.buildingState = BuildingState.Building;
        }
        
        sortingOrder.SortingGrassOrder();
        sortingOrder.SortingSmoke();
    }

    private void OpenActionEnd()
    {
        // The animator stays on for an unfinished building so PlayConstructingAnimation can keep
        // blinking it.
        if (IsConstructComplete())
        {
            DisableAnimator();
        }
        if (callback != null) { callback(); }
    }

    public void PlayCloseAnimation(Action _callback = null)
    {
        EnableAnimator();
        animationController.PlayAnimation(BuildingAnimationState.Crush.ToString(), null, null, null);
        this.callback = _callback;
        // Invoke finds the method by name, so renaming CloseActionEnd breaks this with no compile
        // error; 0.38 s is the wait before the object is removed.
        Invoke("CloseActionEnd", 0.38f);
    }

    private void CloseActionEnd()
    {
        // Destroy takes effect at the end of the frame, so the callback still runs while this
        // object exists.
        Destroy(gameObject);
        if (callback != null) { callback(); }
    }

    public void PlayCompleteAnimation(Action _callback = null)
    {
        EnableAnimator();
        // Taps stay off until CompleteEnd turns them back on 0.75 s later.
        GamePlayContext.Instance.view.SetTapSwitch(TapState.TapOff);
        animationController.PlayAnimation(BuildingAnimationState.Complete.ToString(), null, null, null);
        this.callback = _callback;

        // Kept in a field because CompleteEnd, run later by Invoke, needs the same answer to
        // decide on the share button.
        isFirstZoominTarget = buildingParameter.buildingModel.cameraZoomFlag == 1 && BuildingUtility.IsFirstBuidlingOfKind(buildingParameter.buildingModel.buildingId);
        if (isFirstZoominTarget)
        {
            cameraController.TapToChangeMovingState(0);
        }

        SoundManager.Instance.PlaySE("SE_Complete", 0.3f);

        Invoke("CompleteEnd", 0.75f);
    }

    bool isFirstZoominTarget = false;

    private void CompleteEnd()
    {
        DisableAnimator();
        if (isFirstZoominTarget)
        {
            GamePlayContext.Instance.service.CallClickShareButton();
        }
        GamePlayContext.Instance.view.SetTapSwitch(TapState.TapOn);
        // The fireworks effect gets the building's mass and plays at its position.
        FireworksEffectController.Instance.PlayRandomEffect(transform.position, buildingParameter.buildingModel.mass);
        
        if (callback != null) { callback(); }
    }

    public void PlayConstructingAnimation()
    {
        EnableAnimator();
        animationController.PlayAnimation(BuildingAnimationState.Blink.ToString(), null, null, null);
    }

    public bool IsConstructComplete()
    {
        if (buildingParameter.buildingState == BuildingState.BuildingComplete) { return true; }
        // Complete either by explicit state or once the tap count has reached the model's time
        // value.
        return buildingParameter.tapCount >= buildingParameter.buildingModel.time;
    }

    public void SetBindings(BuildingObject _buildingObject)
    {
        // When the model signals destruction the GameObject is destroyed; AddTo(gameObject) ends
        // this subscription along with the object.
        _buildingObject.OnDestroyObservable().Subscribe(_ => {
            DestroyObject(gameObject);
        }).AddTo(gameObject);

        Action<double> changeAgeAction = (_age) =>
        {
            // The gauge shows remaining work: with time 10 and age 4 the percent is 0.6, and an
            // age beyond time clamps to 0.
            var percent = Mathf.Clamp(1 - (float)_age / _buildingObject.time, 0, 1);
            gaugeBar.fillAmount = percent;
            var fillAmount = percent;

            if (_buildingObject.state != BuildingState.BuildingComplete)
            {
                SoundManager.Instance.PlaySE("SE_Construct");

                // Parts open only while the fill is above GameConst.StopBuildingConstructingRate;
                // with 10 parts, a fill of 0.6 makes OpenBuildingParts show 4.
                if (fillAmount > GameConst.StopBuildingConstructingRate)
                {
                    sortingOrder.OpenBuildingParts(fillAmount, constructing);
                }
                
                // Age 0 gives a fill of 1, which skips the blink; any progress starts it.
                if (fillAmount < 1)
                {
                    PlayConstructingAnimation();
                }

                // Spawns a new smoke instance on every age change while unfinished.
                LoadSmoke(_buildingObject.mass);
            }
            else
            {
                // A completed model still passes its fill, so the parts matching that progress are
                // shown.
                sortingOrder.OpenBuildingParts(fillAmount, constructing);
            }
        };

        Action<BuildingState> changeStateAction = (_state) =>
        {
            if (_state == BuildingState.BuildingComplete)
            {
                // Completion starts the sequence, records the state locally, and swaps the gauge
                // and scaffolding for the finished building.
                PlayCompleteAnimation();
                buildingParameter.buildingState = BuildingState.BuildingComplete;
                ComponentUtils.SetActiveTransform(building, true);
                ComponentUtils.SetActiveTransform(gauge, false);
                ComponentUtils.SetActiveTransform(constructing, false);
            }
        };

        // Applied once with the current age so the view matches the model before any change
        // arrives; both subscriptions below end with this component.
        changeAgeAction(_buildingObject.age);

        _buildingObject.OnAgeChangeObservable().Subscribe(changeAgeAction).AddTo(this);
        _buildingObject.OnStateChangeObservable().Subscribe(changeStateAction).AddTo(this);
    }

    /// <summary>
    /// for complete game
    /// </summary>
    public void CompleteContructWithAnimation()
    {
        // The default arguments take the fill-0 path, which opens every part, and pass no
        // scaffolding to hide.
        sortingOrder.OpenBuildingParts();
    }

    public void DisableAnimator()
    {
        animator.enabled = false;
    }

    public void EnableAnimator()
    {
        animator.enabled = true;
    }
}
