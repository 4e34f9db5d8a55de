/*
 * Drives one building in the tutorial scene through opening, tap-by-tap construction, completion
 * and teardown. Init caches the Building, Gauge, Constructing and Smoke children and hides the
 * gauge, construction marker and smoke. InitBuildingModel attaches the model whose time sets how
 * many taps finish construction. Each Constructing call counts a tap, empties the gauge
 * proportionally, and on the last tap switches to the completed state, plays the completion
 * animation and shows a resident HUD message. The Play methods enable the animator and store a
 * single shared callback, so a later Play call replaces an earlier pending one.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TutorialBuildingHandler : BaseView
{
	[SerializeField]
	private BuildingParameter buildingParameter;

	[HideInInspector]
	private AnimationChontroller animationController;
	/// <summary>
	/// Set only when Constructing finishes the building; it decides which branch of the
	/// part-opening logic runs afterwards.
	/// </summary>
	private BuildingState _buildingState = BuildingState.Building;

	private Animator animator;

	private Action callback;
	private Transform building;
	private Transform gauge;
	private Image gaugeBar;
	private Transform constructing;

	// 建築物が完成した時に使用される煙
	private Transform workingSmoke;
	private BuildingSortingOrder sortingOrder;
	/// <summary>
	/// Stays null when there is no Smoke child, which Constructing checks before replaying smoke.
	/// </summary>
	private Animator[] smokeAnimator;

	private CameraController cameraController;

	#region Unity Message
	public override void Init()
	{
		InitAnimator();

		// Grass以下のヒエラルキーは触らないように、Building以下に新しく生成している
		// アニメーション位置調整のため
		if (building == null){
			building = this.transform.FindChild("Building");
		}

		sortingOrder = building.GetComponent<BuildingSortingOrder>();


		if (gauge == null){
			gauge = this.transform.FindChild("Gauge");
		}
		gaugeBar = gauge.FindChild("Gauge/Bar").GetComponent<Image>();
		gaugeBar.fillAmount = 1f;
		ComponentUtils.SetActiveTransform(gauge, false);

		if (constructing == null){
			constructing = this.transform.FindChild("Grass/Constructing");
		}
		ComponentUtils.SetActiveTransform(constructing, false);

		if (workingSmoke == null){
			workingSmoke = this.transform.FindChild("Smoke");
		}

		if (workingSmoke != null){
			// Passing true also collects animators on inactive children, since the smoke object is
			// hidden right after.
			smokeAnimator = workingSmoke.GetComponentsInChildren<Animator>(true);
		}

		ComponentUtils.SetActiveTransform(workingSmoke, false);


		if (cameraController == null){
			cameraController = Camera.main.GetComponent<CameraController>();
		}
	}

	public void InitBuildingModel( BuildingModel _buildingModel )
	{
		// Replaces any serialized parameter with a fresh one, so tap count and state start from
		// BuildingParameter's defaults.
		this.buildingParameter = new BuildingParameter();
		this.buildingParameter.buildingModel = _buildingModel;
	}
	#endregion

	private void InitAnimator()
	{
		if (animator == null){
			animator = this.transform.GetComponent<Animator>();
		}
		
		if (this.animationController == null){
			// The first call wraps the cached animator; later Init calls keep the existing
			// controller and only call SetSmb.
			this.animationController = new AnimationChontroller(this.animator);
		} else {
			this.animationController.SetSmb();
		}
	}

	/// <summary>
	/// BuildingContainerから呼ばれる
	/// 建物オープン時のアニメーション処理
	/// </summary>
	/// <param name="callBack">Callback.</param>
	public void PlayOpenAnimation(Action _callback = null)
	{
		EnableAnimator();

		// OpenActionEnd reads the callback field when it runs, not when it is passed here.
		animationController.PlayAnimation(BuildingAnimationState.Construct.ToString(), null, OpenActionEnd);
		callback = _callback;

		// 工事中の表示
		if (!IsConstructComplete()){
			ComponentUtils.SetActiveTransform(constructing, true);
			ComponentUtils.SetActiveTransform(gauge, true);
			ComponentUtils.SetActiveTransform(workingSmoke, true);
		}

		sortingOrder.SortingGrassOrder();
		sortingOrder.SortingSmoke();
	}

	private void OpenActionEnd()
	{
		if (IsConstructComplete()){
			DisableAnimator();
		}
		if (callback != null){
			callback();
		}
	}

	/// <summary>
	/// BuildingContainerから呼ばれる
	/// 建物クローズ時のアニメーション処理
	/// </summary>
	/// <param name="callBack">Callback.</param>
	public void PlayCloseAnimation(Action _callback = null)
	{
		EnableAnimator();
		animationController.PlayAnimation(BuildingAnimationState.Crush.ToString());
		callback = _callback;
		// CloseActionEnd is invoked by name after 0.38 seconds; Unity defers Destroy to the end of
		// the frame, so the callback after it still runs.
		Invoke("CloseActionEnd", 0.38f);
	}

	private void CloseActionEnd()
	{
		Destroy(this.gameObject);
		if (callback != null){
			callback();
		}
	}


	/// <summary>
	/// 建物建築完了時に呼ばれる
	/// </summary>
	public void PlayCompleteAnimation(Action _callback = null)
	{
		EnableAnimator();
		// Taps stay off for the 0.75 seconds until CompleteEnd turns them back on.
		TutorialContext.Instance.view.SetTapSwitch(TapState.TapOff);
		animationController.PlayAnimation(BuildingAnimationState.Complete.ToString());

		callback = _callback;
		Invoke("CompleteEnd", .75f);
	}

	/// <summary>
	/// 煙非表示のためにコール
	/// </summary>
	private void CompleteEnd()
	{
		ComponentUtils.SetActiveTransform(workingSmoke, false);
		DisableAnimator();
		TutorialContext.Instance.view.SetTapSwitch(TapState.TapOn);
		FireworksEffectController.Instance.PlayRandomEffect(transform.position);

		if (callback != null){
			callback();
		}
	}


	/// <summary>
	/// 建物建築のタップ点滅時に呼ばれる
	/// 影の点滅
	/// </summary>
	public void PlayConstructingAnimation()
	{
		EnableAnimator();
		animationController.PlayAnimation(BuildingAnimationState.Blink.ToString());
	}

	/// <summary>
	/// 建築完了しているかどうか。
	/// </summary>
	/// <returns><c>true</c> if is construct complete; otherwise, <c>false</c>.</returns>
	public bool IsConstructComplete()
	{
		if (this.buildingParameter.buildingState == BuildingState.BuildingComplete){
			return true;
		} else {
			// For example, with a model time of 5, the building counts as complete from the fifth
			// tap on; with a time of 0 it is complete before any tap.
			return (this.buildingParameter.tapCount >= this.buildingParameter.buildingModel.time) ? true : false;
		}
	}

	/// <summary>
	/// 建築完了状態にする。
	/// 建物に配置されている場合のみ使用,
	/// アニメーションあり
	/// </summary>
	public void CompleteContructWithAnimation()
	{
		// Passes 0, the fill value Constructing uses once the gauge is empty.
		sortingOrder.OpenBuildingParts(0f);
	}

	public void DisableAnimator()
	{
		this.animator.enabled = false;
	}

	public void EnableAnimator()
	{
		this.animator.enabled = true;
	}

	public void SetUnderGridIndexNo(Vector2 _gridIndexNo)
	{
		buildingParameter.underGridIndexNo = _gridIndexNo;
	}

	public BuildingParameter GetBuildingParams()
	{
		return this.buildingParameter;
	}

	public void Constructing()
	{
		// Taps on a finished building change nothing, so the tap count stops at the model's time.
		if( IsConstructComplete() ){
			return;
		}

		// 建築進捗状況処理.
		this.buildingParameter.tapCount++;

		cameraController.TapToChangeMovingState( this.buildingParameter.buildingModel.cameraZoomFlag );

		// 100% ～ 0% までの値を計算する.
		float fillAmount = Mathf.Clamp( 1f - ( (float)this.buildingParameter.tapCount / this.buildingParameter.buildingModel.time), 0f, 1f );

		// ゲージを削る.
		this.gaugeBar.fillAmount = fillAmount;


		// 指定のTAPを超えたら、完成状態に
		if (fillAmount <= 0f){
			_buildingState = BuildingState.BuildingComplete;
			PlayCompleteAnimation();
			this.buildingParameter.buildingState = BuildingState.BuildingComplete;

			// 顕現.
			ComponentUtils.SetActiveTransform(building, true);

			// ゲージを非表示ににする.
			ComponentUtils.SetActiveTransform(gauge, false);
			ComponentUtils.SetActiveTransform(constructing, false);

			// Building id 1000011 reports Gold; every other id, including 1001001, reports Food.
			if (this.buildingParameter.buildingModel.buildingId == 1000011){
				AlertUiView.Instance.ShowWorldViewHUDMessageToPeopleAmount(ElementId.Gold, this.buildingParameter.buildingModel.residentCount, transform.position);
			} else if (this.buildingParameter.buildingModel.buildingId == 1001001){
				AlertUiView.Instance.ShowWorldViewHUDMessageToPeopleAmount(ElementId.Food, this.buildingParameter.buildingModel.residentCount, transform.position);
			} else {
				AlertUiView.Instance.ShowWorldViewHUDMessageToPeopleAmount(ElementId.Food, this.buildingParameter.buildingModel.residentCount, transform.position);
			}
		}

		if (_buildingState != BuildingState.BuildingComplete){
			// Before completion, parts are only opened while the fill is still above
			// GameConst.StopBuildingConstructingRate.
			if (fillAmount > GameConst.StopBuildingConstructingRate){
				sortingOrder.OpenBuildingParts(fillAmount, constructing);
			}

			if (fillAmount < 1f){
				PlayConstructingAnimation();
			}
		} else {
			// Reached only on the completing tap, with a fill of 0.
			sortingOrder.OpenBuildingParts(fillAmount, constructing);
		}


		if (smokeAnimator != null){
			for (int i = 0, size = this.smokeAnimator.Length; i < size; i++){
				// Restarts every smoke animator on each tap.
				smokeAnimator[i].Play("kemuri");
			}
		}
	}
}
