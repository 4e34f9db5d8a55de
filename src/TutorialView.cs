/*
 * Runs the tutorial. Once the grid is built, the first one-cell building goes on an empty cell
 * near the center, the camera moves to it, and taps are turned on when its open animation ends.
 * Each screen press outside the UI advances construction. On completion, a coroutine waits until
 * taps are on, turns them off, waits one second and hands over to the tutorial command's next
 * scene.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// チュートリアルのView。
/// グリッドに建物を1つ置き、画面のタップで建てる。完成したらゲームプレイへ。
/// </summary>
public class TutorialView : BaseView
{
	[HideInInspector]
	public GridManager gridManager;
	public TapState tapState = TapState.TapOff;

	private TutorialBuildingHandler buildingHandler;
	/// <summary>
	/// Keeps the completion check from starting the scene change more than once.
	/// </summary>
	private bool isComplete = false;

	public override void Init()
	{
		gridManager = transform.GetComponent<GridManager>();

		// シーンに置かれたもの: 完成時の人数メッセージ、花火、チュートリアルの建物
		transform.parent.FindChild("AlertCanvas").GetComponent<AlertUiView>();
		transform.parent.FindChild("Fireworks").GetComponent<FireworksEffectController>();
		buildingHandler = transform.parent.FindChild("_Game/_Map/_Building/TutorialBuilding").GetComponent<TutorialBuildingHandler>();
	}

	public void InitiallizeFromService()
	{
		// グリッドを作ってから建物を置く
		gridManager.InitMapGrid(PutBuilding);
	}

	/// <summary>
	/// 中央に近い空きグリッドに最初の1マスの建物を置き、工事を始める
	/// </summary>
	private void PutBuilding()
	{
		// First throws InvalidOperationException if no master building has mass 1.
		var buildingModel = MST_BuildingConst.Instance.masterBuildingList.First(x => x.mass == 1);

		GridHandler grid = null;
		// Tries group 1, then 2, and so on, stopping at the first group that yields an empty grid.
		for (int i = 1; grid == null; i++){
			grid = GridUtility.GetRandomEmptyGrid(gridManager.GetGridListAtCircleByGroupId(i));
		}
		gridManager.IsValidityGrid(grid, buildingModel);

		buildingHandler.InitBuildingModel(buildingModel);
		buildingHandler.SetUnderGridIndexNo(grid.GetUnderGridIndexNo());
		buildingHandler.transform.position = grid.GetUnderGridPosition();
		Camera.main.GetComponent<CameraController>().SetCameraNextPosition(buildingHandler.transform.position);

		// 建つアニメーションが終わったらタップできる
		buildingHandler.PlayOpenAnimation(() => SetTapSwitch(TapState.TapOn));
	}

	void Update()
	{
		// Only a new press in this frame counts, not a held button.
		if (tapState != TapState.TapOn || !Input.GetMouseButtonDown(0) || UguiEventUtils.IsPointerOverGameObject()){
			return;
		}

		buildingHandler.Constructing();

		if (!isComplete && buildingHandler.IsConstructComplete()){
			isComplete = true;
			StartCoroutine(GotoNextScene());
		}
	}

	private IEnumerator GotoNextScene()
	{
		// 完成の演出と花火を見せてから
		while (tapState != TapState.TapOn){
			yield return null;
		}
		SetTapSwitch(TapState.TapOff);
		// WaitForSeconds runs on scaled time, so this delay lasts longer or shorter if
		// Time.timeScale is changed.
		yield return new WaitForSeconds(1f);

		TutorialContext.Instance.command.GotoNextScene();
	}

	public void SetTapSwitch(TapState _state)
	{
		tapState = _state;
	}
}
