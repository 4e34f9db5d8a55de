/*
 * Builds the gameplay scene's model, services, command and views in Init, runs the start command,
 * and saves on pause and on quit. Each UpdateCommand call raises updateHandler for its
 * subscribers.
 */
using System;
using UnityEngine;
using CompleteProject;
using Framework;

/// <summary>
/// ゲームプレイのContext。
/// </summary>
public class GamePlayContext : BaseContext
{
	public static GamePlayContext Instance { get; private set; }

	public GamePlayModel model;
	public GamePlayView view;
	public UiView uiView;
	public GamePlayService service;
	public GamePlayCommand command;
	public PurchaseService purchaseService;

	public event EventHandler updateHandler;

	protected override void Init()
	{
		Instance = this;

		// カメラはシーンのルート直下(CameraControllerが_Game/_Mapを探す)
		transform.FindChild("Main Camera").GetComponent<Camera>();

		model = new GamePlayModel();
		model.ResetMasterModel();
		// 住民(市長のほかはロック)、セーブデータで上書き
		MST_ResidentConst.Instance.masterResidentList.ForEach(_master =>
		{
			ResidentObject _resident = new ResidentObject(_master);
			// Only the default resident starts unlocked.
			_resident.isLocked = _master.residentId != GameConst.DefaultResidentKey;
			model.resident.Add(_master.residentId, _resident);
		});
		// Residents are added before Restore so that saved data can overwrite the master defaults.
		model.Restore();

		service = new GamePlayService();
		purchaseService = new PurchaseService();
		command = new GamePlayCommand();

		view = transform.FindChild("GamePlayView").GetComponent<GamePlayView>();
		uiView = view.GetComponent<UiView>();
		GetComponent<Purchaser>();
	}

	protected override void StartCommand()
	{
		base.StartCommand();
		command.Excute();
	}

	protected override void UpdateCommand()
	{
		if (updateHandler != null)
		{
			updateHandler(this, EventArgs.Empty);
		}
	}

	void OnApplicationPause(bool _isPause)
	{
		if (_isPause)
		{
			Save();
		}
	}

	void OnApplicationQuit()
	{
		Save();
	}

	private void Save()
	{
		// The PreviewLabs flush runs last, after SaveUsedGridList has written into that store.
		model.Store();
		GameSaveUtils.SaveUsedGridList(GridUtility.GetUsedGridList());
		PlayerPrefs.Save();
		PreviewLabs.PlayerPrefs.Flush();
	}
}
