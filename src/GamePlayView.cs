using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Framework;

public class GamePlayView : BaseView {

	[HideInInspector]
	public GridManager gridManager;
	[HideInInspector]
	public BuildingManager buildingManager;
	private Transform eventSystemTrans;

	public GamePlaySatte gamePlayState;
	public TapState tapState;
	public TimeScaleState timeScaleState;
	private UiView uiView;
	private CameraController cameraController;

	public override void Init ()
	{
		cameraController = Camera.main.transform.GetComponent<CameraController> ();
		GamePlayContext.Instance.updateHandler += LoopUpdate;

		gridManager = transform.GetComponent<GridManager> ();
		buildingManager = transform.GetComponent<BuildingManager> ();
		eventSystemTrans = transform.parent.FindChild ("EventSystem");
		uiView = transform.GetComponent<UiView> ();
	}

	public override void NotifyDestroy ()
	{
		GamePlayContext.Instance.updateHandler -= LoopUpdate;
		base.NotifyDestroy ();
	}

	/// <summary>
	/// ゲーム開始、Bindingを開始する
	/// </summary>
	public void InitiallizeFromService()
	{
		uiView.UpdateAchievementIconTrophy ();

		// グリッドを作ります。
		gridManager.InitMapGrid (() => {
			Restore();
        });
	}

	/// <summary>
	/// over world mapの情報を取得
	/// </summary>
	private void Restore()
	{	

		// ostから完了済みのグリッドを取得
		GridUtility.SetUsedGridList (GameSaveUtils.LoadUsedGridList());

		// ゲーム開始の処理フロー
		GamePlayContext.Instance.service.RestoreBuildings (GamePlayContext.Instance.model.buildings, () => {

			// モデルバインドを行います。
			GamePlayContext.Instance.uiView.InitializeBindings ();

			// Loading終了
			GamePlayContext.Instance.command.CloseLoadingAndReadyToPlay ();

		});
		//TapOff状態
		StartCoroutine (StartGamePlaySequence());

	}

	/// <summary>
	/// ゲーム開始の処理フロー
	/// </summary>
	private IEnumerator StartGamePlaySequence()
	{
		//describe wait
		yield return new WaitForSeconds (1f);

		//Game状態
		GamePlayContext.Instance.command.GamePlay ();

		// ゲーム開始時、Tapできない
		SetTapSwitch (TapState.TapOff);

		//Bindが終わった後を行う
		cameraController.setCameraOrthgraphicSizeChangedCallback (() => {

			//Button押した後
			GamePlayContext.Instance.uiView.CheckLoginBonus(()=>{
						
				//始めての場合、Privacypolicyを表示してから, TapOn状態
                if (GamePlayContext.Instance.model.tapCount.Value == 0)
                {
                    StartCoroutine(OpenPlicyWithWait());
                }
                else
                {
                    SetTapSwitch(TapState.TapOn); // Ready To Tap
                }
			});
		});
	}

    private IEnumerator OpenPlicyWithWait()
    {
        yield return new WaitForSeconds(2f);
        PolicyManager.Instance.OnClickOpenPolicy();
    }

	/// <summary>
	/// ループ処理
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="e">Event.</param>
	/// <remarks>ゲーム状態に、ループ処理を行います。</remarks>
	void LoopUpdate (object sender, EventArgs e)
	{

		if (!IsGamePlay ()) {
			return;
		}

		if (GamePlayContext.Instance.model.autoTapRemainDuration.Value > 0f && !GetComponent<UiView>().IsVisibleMenu) {
			GamePlayContext.Instance.service.UpdateAutoTap (Time.deltaTime);
		}

		uiView.OnTapScreen ();
		
	}

	/// <summary>
	/// グリッドの情報を取得
	/// </summary>
	/// <returns>The grid list.</returns>
	public List<GridHandler> GetGridList()
	{
		return gridManager.GetGridList ();
	}

	/// <summary>
	/// 建物の情報を取得
	/// </summary>
	/// <returns>The building list.</returns>
	public List<BuildingHandler> GetBuildingList ()
	{
		return buildingManager.GetBuildingList ();
	}

	/// <summary>
	/// タップイベントの状態の切り替え
	/// </summary>
	/// <param name="_isActive">If set to <c>true</c> is active.</param>
	public void ActiveTapEvent (bool _isActive) {
		
		ComponentUtils.SetActiveTransform (eventSystemTrans, _isActive);

	}

	/// <summary>
	/// ゲーム開始状態のかどうか
	/// </summary>
	/// <c=true, ゲーム開始状態</returns>
	/// <c=false, other > vice </returns>
	public bool IsGamePlay () {
		return gamePlayState == GamePlaySatte.Play;
	}
	/// <summary>
	/// ゲームデータ取得前の状態のかどうか
	/// </summary>
	public bool IsGameDataLoad(){
		return gamePlayState == GamePlaySatte.LoadData;
	}
	/// <summary>
	/// ゲーム状態を更新
	/// </summary>
	public void SetGamePlayState (GamePlaySatte _state) {
		gamePlayState = _state;
		//ゲームプレイ状態になる時、タッチする状態に変わります
		if (IsGamePlay () == true) {
			SetTapSwitch (TapState.TapOn);
		} else {
			SetTapSwitch (TapState.TapOff);
		}
	}

	/// <summary>
	/// タップ状態のかどうか
	/// </summary>
	/// <c=true, ゲーム開始状態</returns>
	/// <c=false, other > vice </returns>
	public bool IsTapOn () {
		return tapState == TapState.TapOn;
	}

    public void SetTapSwitch (TapState _state) {
		tapState = _state;
	}

	/// <summary>
	/// タイムストップ状態のかどうか
	/// </summary>
	/// <c=true, タイムストップ状態</returns>
	/// <c=false, other > vice </returns>
	public bool IsTimeStop () {
		return timeScaleState == TimeScaleState.Stop;
	}
	
	/// <summary>
	/// タイムストップ状態を更新
	/// </summary>
	public void SetTimeScaleState (TimeScaleState _state){
		timeScaleState = _state;
	}
		
	/// <summary>
	/// ゲーム継続
	/// </summary>
	public void ResetGame () {

		//グリッドをリセット
		GridUtility.ResetMapGrids();

		// 建物をリセットします。
		BuildingUtility.ResetBuildings();

		// MAPを更新
		gridManager.LoadNextRoadMap();

		// カメラの位置をリセット
		cameraController.CameraReset (() => {
			uiView.UpdateAchievementIconTrophy(true);
		});

	}

	/// <summary>
	/// インタースティシャル:	広告が閉じられた
	/// </summary>
	/// <param name="index"><広告ID /param>
	public void AdfurikunIntersAdClose(int index) {
		Debug.Log ("AdfurikunIntersAdClose"); 
	}

	/// <summary>
	/// インタースティシャル:	広告表示失敗
	/// </summary>
	/// <param name="index"><広告ID /param>
	public void AdfurikunIntersAdNotDisplayed(int index) {
		Debug.Log ("AdfurikunIntersAdNotDisplayed"); 
	}

}
