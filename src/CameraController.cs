/*
 * Drives the orthographic game camera. Each LateUpdate, while the game is in play state, it counts
 * down a temporary zoom override, glides toward a target position, eases the orthographic size
 * toward the current level's size, and then applies shake. Drag and pinch gestures pan and zoom,
 * but only while canDrag and canPinch allow; dragging keeps the view inside the map background.
 * SetCameraNextPosition and TapToChangeMovingState start a glide toward a building, which blocks
 * dragging until arrival. SetCameraStateToTapLimit glides back to the default position and plays
 * the Animator's "Zoom" motion, and CameraMotionEnd finishes it. The reset and size-changed
 * callbacks run once, after the size settles.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
	//timeScalを調整ための定数
	private const float PinchScaleFactor = 0.1f;
	//ScrollWheelにより，touchDeltaPositionにより
	private const int ZoomSpeed = 15,DragSpeed = 100;
	//画面からはみ出さないように，画面の最大X値
	public const float X_Boundary =  20f;
	//画面からはみ出さないように，画面の最大Y値
	public const float Y_Boundary =  14f;
	
	private const int NGUI_Layer = 8;//NGUI所在Layerの番号
	
	/// <summary>
	/// カメラサイズの　各段階
	/// </summary>
	public const float Level1_CameraOrthographicSize = 2.5f; //iphone4S(3:2) -> 2.3f //ipad(4:3) 2.5f
	public const float Level2_CameraOrthographicSize = 5.0f;
	public const float Level3_CameraOrthographicSize_Min = 5.0f;
	public const float Level3_CameraOrthographicSize_Max = 5.0f;
	public const float Level4_CameraOrthographicSize_Min = 5.0f;
	public const float Level4_CameraOrthographicSize_Max = 5.0f;
	/// <summary>
	/// Size fixed by CameraMotionEnd once the tap-limit motion finishes.
	/// </summary>
	public const float MaxTapComplete_CameraOrthographicSize = 8.0f;

	/// <summary>
	/// 操作中
	/// </summary>
	private bool m_PinchFlag;
	public bool m_dragFlag;
	
	/// <summary>
	/// カメラ
	/// </summary>
	private Camera camera;

	/// <summary>
	/// マップ背景
	/// </summary>
	[SerializeField]
	private SpriteRenderer mapBG;

	/// <summary>
	/// カメラOrthographicサイズの動的フラグ
	/// </summary>
	private float OrthographicSize_Max = 14f;
	/// <summary>
	/// Pinch bounds, checked before each pinch step.
	/// </summary>
	private float OrthographicSize_Min = 2f;
	/// <summary>
	/// Applied in Start and CameraReset.
	/// </summary>
	private float OrthographicSize_Default = 10f;
	/// <summary>
	/// カメラOrthographicサイズの速さ
	/// </summary>
	private float cameraSizeChangeSpeed = 10f;
	/// <summary>
	/// Slower lerp rate used only when easing toward the tap-limit size.
	/// </summary>
	private float cameraSizeChangeSpeed_TapLimit = 2f;
	/// <summary>
	/// カメラOrthographicサイズが可能性
	/// </summary>
	private bool canPinch = false ;
	private bool canZoom = false ;

	/// <summary>
	/// カメラ　ドラッグにすればフラグ
	/// </summary>
	private bool canDrag = true;
	/// <summary>
	/// True from the start of a drag until its Ended phase; reported by IsDraging.
	/// </summary>
	private bool isDraging = false;

	/// <summary>
	/// カメラのState
	/// </summary>
	private CameraState cameraState = CameraState.Level_1;
	/// <summary>
	/// Captured in Start; target of CameraReset and of the tap-limit glide.
	/// </summary>
	private Vector3 cameraDefaultPosition = Vector3.zero;
	private Vector3 cameraTargetPosition = Vector3.zero;
	private CameraMovingState cameraMovingState = CameraMovingState.MapCenterPosition;

	/// <summary>
	/// カメラの動的状態をチェックする時間間隔
	/// </summary>
	[SerializeField]
	private float intervalCheckCameraMovingState = 2f;
	/// <summary>
	/// Vertical offset of a building target scales with zoom: y + 0.5 * size / 2.5, so a size of 5
	/// adds 1.
	/// </summary>
	private float cameraPositionFactor = 0.5f;
	/// <summary>
	/// Accumulates only while canZoom is set.
	/// </summary>
	private float _checkCameraMovingStateTime;
	/// <summary>
	/// TapLimit時に、マップ中心位置に戻ったかどうか
	/// </summary>
	private bool moveToCenterFinished = false;
	/// <summary>
	/// TapLimit時に、拡大→中心移動用
	/// </summary>
	private bool cameraZoomOutFinished = false;

	/// <summary>
	/// 座標調査用
	/// </summary>
	private float _refFixX = 0f;
	/// <summary>
	/// Velocity state that SmoothDamp carries between frames, one value per axis; the damping times
	/// below set how fast it converges.
	/// </summary>
	private float _refFixY = 0f;
	private float _refXDamping = 0.5f;
	private float _refYDamping = 0.5f;
	private Animator tapLimitMotionAnimator ;
	private System.Action cameraResetCallback;
	private System.Action CameraOrthgraphicSizeChangedCallback;

	[HideInInspector]
	public float shakeTime = 0.4f;
	[HideInInspector]
	public float shakePositionFactor = 0.5f;

	private float _shakeTime = 0f;
	private float _lifeTime = 0f;
	/// <summary>
	/// Centre of the shake, saved when a shake starts; the four range fields are derived from it.
	/// </summary>
	private Vector3 savePosition;
	private float lowRangeX;
	private float maxRangeX;
	private float lowRangeY;
	private float maxRangeY;

	void Start ()
	{
		m_PinchFlag = false;
		// Dragging starts disabled and is enabled only when a glide reaches its target.
		canDrag = false;
		canPinch = false;
		canZoom = false;

		moveToCenterFinished = false;
		cameraZoomOutFinished = false;

		camera = transform.GetComponent<Camera>();
		camera.orthographicSize = OrthographicSize_Default;
		cameraDefaultPosition = transform.position;
		cameraTargetPosition = cameraDefaultPosition;

		// The Animator must exist on the same object; it stays disabled until the tap-limit motion
		// plays.
		tapLimitMotionAnimator = transform.GetComponent<Animator> ();
		// 初期化ではMotionをオフに
		tapLimitMotionAnimator.enabled = false;
		
	}
		
	void LateUpdate ()
	{		
		// ゲーム状態ではないです
		if (GamePlayContext.Instance != null && !GamePlayContext.Instance.view.IsGamePlay () ) {		
			return;
		}

		// Movement and size are updated before Shake, so the shake offset replaces this frame's
		// position.
		CheckCameraMovingState ();
		CheckCameraGesture();	
		Shake ();
	}

	/// <summary>
	/// リセット.
	/// </summary>
	/// <param name="_callback">Callback.</param>
	public void CameraReset(System.Action _callback = null)
	{
		// A pending reset callback is run before being replaced, so an earlier caller's callback
		// still fires.
		if (cameraResetCallback != null) {
			cameraResetCallback ();
		}
		cameraResetCallback = _callback;

		m_PinchFlag = false;
		canDrag = false;
		canPinch = false;
		canZoom = false;
		moveToCenterFinished = false;
		cameraZoomOutFinished = false;

		camera.orthographicSize = OrthographicSize_Default;
		transform.position = cameraDefaultPosition;
		cameraTargetPosition = cameraDefaultPosition;

		// The level drops back to Level_1, which UpdateCameraState alone cannot do.
		ResetCameraState ();

	}

	public void setCameraOrthgraphicSizeChangedCallback(System.Action _callback)
	{
		// One-shot: ChangeCameraOrthgraphicSize clears it after calling it.
		CameraOrthgraphicSizeChangedCallback = _callback;
	}

	void OnDrag (DragGesture gesture)
	{
		if (!canDrag) {
			return;
		}

		//ドラッグのアニメーションが始まるの時
		if(gesture.Phase == ContinuousGesturePhase.Started){
			m_dragFlag = true;
		}
		// Set before the UI check, so the drag state is tracked even while the pointer is over UI.
		isDraging = gesture.Phase != ContinuousGesturePhase.Ended;
		//UGUIボタン上はドラッグ時の処理は無視
		if (UguiEventUtils.IsPointerOverGameObject ()) {
			return;
		}

		//ドラッグしている最中の時
        if (gesture.Phase == ContinuousGesturePhase.Updated)
        {
			
			//ドラッグ
			Vector3 _deltaFingerPosition = gesture.DeltaMove;

			_deltaFingerPosition.z = 0f;

			// Pans by moving the camera's screen point against the finger delta and converting it
			// back to world space, so the map follows the finger.
			Vector3 screenSpace = Camera.main.WorldToScreenPoint(Camera.main.transform.position);

			screenSpace -= _deltaFingerPosition;

			camera.transform.position = Camera.main.ScreenToWorldPoint(screenSpace);

			//撮影限界
			LimitCheckAndFix ();

        }
	}

	void OnPinch (PinchGesture gesture)
	{
		if (!canPinch) {
			return;
		}

		// UGUIボタン上はドラッグ時の処理は無視
		if (UguiEventUtils.IsPointerOverGameObject()) {
			return;
		}

		if (gesture.Phase == ContinuousGesturePhase.Started) {
			m_PinchFlag = true;
		}

		if (gesture.Phase == ContinuousGesturePhase.Updated) {

			// ズームイン領域
			if (camera.orthographicSize > OrthographicSize_Min && gesture.Delta > 0f) {
				
				camera.orthographicSize -= gesture.Delta * PinchScaleFactor;
				
			} 
			// ズームアウト領域
			else if (camera.orthographicSize < OrthographicSize_Max && gesture.Delta < 0f) {
				
				camera.orthographicSize -= gesture.Delta * PinchScaleFactor;
				
			}

		}

		if (gesture.Phase == ContinuousGesturePhase.Ended) {
			// Cleared 0.15 s later through Invoke by method name, so renaming setPinchFlagFalse
			// silently stops the reset.
			Invoke ("setPinchFlagFalse", 0.15f);
		}

	}

	/// <summary>
	/// PinchFlagをfalseに
	/// </summary>
	private void setPinchFlagFalse(){
		m_PinchFlag = false;
	}

	/// <summary>
	/// 更新
	/// </summary>
	/// <param name="_cameraState">Camera state.</param>
	public void UpdateCameraState(CameraState _cameraState)
	{

		// The level only rises in enum order; requests below the current level are ignored.
		if (cameraState > _cameraState) {
			return;
		}

		cameraState = _cameraState;

	}

	/// <summary>
	/// リセット
	/// </summary>
	public void ResetCameraState()
	{
		cameraState = CameraState.Level_1;
	}

	/// <summary>
	/// 目の前の位置を取得
	/// </summary>
	/// <param name="_position">Position.</param>
	public void SetCameraNextPosition(Vector3 _position)
	{
		cameraTargetPosition.x = _position.x;
		// Keeps the current z and shifts y using cameraPositionFactor.
		cameraTargetPosition.y = _position.y + cameraPositionFactor * camera.orthographicSize / Level1_CameraOrthographicSize ;

		TapToChangeMovingState ();
	}
	/// <summary>
	/// カメラ移動方向を変わります　(建物にあわせて)
	/// </summary>
	public void TapToChangeMovingState(int _cameraZoomFlag = 0)
	{
		
		cameraMovingState = CameraMovingState.BuildingPosition;
		_checkCameraMovingStateTime = 0f;
		// The zoom override is on only when the flag is 1, and lasts
		// intervalCheckCameraMovingState seconds (2 by default).
		canZoom = (_cameraZoomFlag == 1);
		canDrag = false;
	}
	/// <summary>
	/// TapLimit時に、カメラStateを　TapLimitにセットする
	/// </summary>
	public void SetCameraStateToTapLimit()
	{
		
		moveToCenterFinished = false;
		cameraZoomOutFinished = false;
		cameraMovingState = CameraMovingState.MapCenterToTapLimit;
		cameraState = CameraState.TapLimitComplete ;
		canZoom = false;
		canDrag = false;
		// From here the Animator controls the size; CheckCameraGesture leaves the size alone in
		// TapLimitComplete.
		OpenTapLimitZoomMotion ();
	}

	/// <summary>
	/// カメラ移動方向Stateを確認してリフレシュ
	/// </summary>
	private void CheckCameraMovingState()
	{
		if (canZoom) {
			
			//一定時間（デフォルトは2秒）
			_checkCameraMovingStateTime += Time.deltaTime;
			// Once the time exceeds the interval, the override ends and the timer restarts from
			// zero for the next request.
			if (_checkCameraMovingStateTime > intervalCheckCameraMovingState)
			{
				canZoom = false;
				_checkCameraMovingStateTime = 0f;
			}
			
		}
	}

	/// <summary>
	/// カメラ移動方向Stateを確認してリフレシュ
	/// </summary>
	private void CheckCameraGesture()
	{

		switch (cameraMovingState) {
		case CameraMovingState.BuildingPosition:

			// Vector2.Distance ignores z; arriving within 0.01 stops the glide and re-enables
			// dragging.
			if(Vector2.Distance(transform.position,cameraTargetPosition) < 0.01f)
			{
				cameraMovingState = CameraMovingState.None;
				canDrag = true;
				return;
			}
			
			// Lerp with t = deltaTime * 10 closes about a sixth of the remaining gap per frame at
			// 60 fps, which gives an easing-out glide.
			transform.position = new Vector3(
				Mathf.Lerp(transform.position.x, cameraTargetPosition.x, Time.deltaTime * cameraSizeChangeSpeed),
				Mathf.Lerp(transform.position.y, cameraTargetPosition.y, Time.deltaTime * cameraSizeChangeSpeed),
				cameraTargetPosition.z);
			break;

		case CameraMovingState.MapCenterToTapLimit:

			Vector3 _tapLimitPosition = transform.position;

			// Arrival at the default position marks moveToCenterFinished, one half of
			// IsTapLimitCameraActionFinished.
			if(Vector2.Distance(transform.position, cameraDefaultPosition) < 0.01f)
			{
				cameraMovingState = CameraMovingState.None;
				canDrag = true;
				moveToCenterFinished= true;
				return;
			}
				
			// SmoothDamp with 0.5 s smoothing per axis; the ref fields keep the velocity between
			// frames.
			_tapLimitPosition.x = Mathf.SmoothDamp(_tapLimitPosition.x, cameraDefaultPosition.x, ref _refFixX, _refXDamping);
			_tapLimitPosition.y = Mathf.SmoothDamp(_tapLimitPosition.y, cameraDefaultPosition.y, ref _refFixY, _refYDamping);
			_tapLimitPosition.z = cameraDefaultPosition.z;

			transform.position = _tapLimitPosition;

			break;
		
		}

		// Runs every frame regardless of movement state, so the size keeps easing toward the level
		// size.
		switch (cameraState) {
		case CameraState.Level_1:
			ChangeCameraOrthgraphicSize (Level1_CameraOrthographicSize);
			break;
		case CameraState.Level_2:			
			ChangeCameraOrthgraphicSize (Level2_CameraOrthographicSize);
			break;
		case CameraState.Level_3:
			ChangeCameraOrthgraphicSize (Level3_CameraOrthographicSize_Min);
			break;
		case CameraState.Level_4:
			ChangeCameraOrthgraphicSize (Level4_CameraOrthographicSize_Min);
			break;
		case CameraState.TapLimitComplete:
			// fixed in the motion...
			break;
		}
	
	}

	/// <summary>
	/// カメラ大きさ状態を更新
	/// </summary>
	/// <param name="_size">Size.</param>
	private void ChangeCameraOrthgraphicSize(float _size)
	{
		
		// Pinching is switched off whenever a level size is being applied.
		canPinch = false;
		
		if (canZoom) {
			
			// While the override is on, the target is Level1 size whatever the level.
			camera.orthographicSize = Mathf.Lerp (camera.orthographicSize, Level1_CameraOrthographicSize, Time.deltaTime * cameraSizeChangeSpeed);

		} else {		

			camera.orthographicSize = Mathf.Lerp (camera.orthographicSize, _size, Time.deltaTime * cameraSizeChangeSpeed);

		}

		// Callbacks fire once the size is within 0.001 of the active target; the reset callback
		// additionally waits until no glide is running.
		if (Mathf.Abs (camera.orthographicSize - (canZoom ? Level1_CameraOrthographicSize : _size)) < 0.001f)
		{
			if (cameraResetCallback != null && cameraMovingState == CameraMovingState.None) {
				cameraResetCallback ();
				cameraResetCallback = null;
			}
			if (CameraOrthgraphicSizeChangedCallback != null) {
				CameraOrthgraphicSizeChangedCallback ();
				CameraOrthgraphicSizeChangedCallback = null;
			}
		}
	}

	/// <summary>
	/// カメラサイズカメラサイズ更新（タップリミット時）
	/// </summary>
	/// <param name="_size">Size.</param>
	private void ChangeCameraOrthgraphicsSizeToTapLimit(float _size){

		// The check happens before the lerp, so the finished flag is set one frame after the size
		// comes within 0.01.
		if (Mathf.Abs (_size - camera.orthographicSize) < 0.01f) {
			cameraZoomOutFinished = true;
		}

		camera.orthographicSize = Mathf.Lerp (camera.orthographicSize, _size, Time.deltaTime * cameraSizeChangeSpeed_TapLimit);
	}

	/// <summary>
	/// 撮影限界　チェックと修正
	/// </summary>
	private void LimitCheckAndFix()
	{
		if (mapBG == null) {
			// The first call only finds the background under the parent and returns without
			// clamping; later calls clamp.
			Transform _bgTransform = transform.parent.FindChild ("_Game/_Map/MapBG/Background");
			if (_bgTransform != null) {
				mapBG = _bgTransform.GetComponent<SpriteRenderer> ();
			}
			return;
		}
		// 背景MapBGの大きさ取得
		Vector3 _size = mapBG.bounds.size;

		float aspect = camera.aspect;

		//カメラの位置を背景内に留める
		Vector3 _cameraPosition = camera.transform.position;

		// The half-width is size * aspect; with a background 40 wide, size 5 and aspect 1.5, x is
		// held within ±12.5.
		if (camera.transform.position.x < -_size.x / 2 + camera.orthographicSize * aspect)
		{
			_cameraPosition.x = -_size.x / 2 + camera.orthographicSize * aspect;
		}

		if (camera.transform.position.x >  _size.x / 2 - camera.orthographicSize * aspect)
		{
			_cameraPosition.x = _size.x / 2 - camera.orthographicSize * aspect;
		}

		// Vertically the half-height is the orthographic size itself.
		if (camera.transform.position.y < -_size.y / 2 + camera.orthographicSize)
		{
			_cameraPosition.y = -_size.y / 2 + camera.orthographicSize;
		}

		if (camera.transform.position.y > _size.y / 2 - camera.orthographicSize)
		{
			_cameraPosition.y = _size.y / 2 - camera.orthographicSize;
		}
			
		camera.transform.position = _cameraPosition;
	}

	/// <summary>
	/// カメラのStateを取得
	/// </summary>
	/// <returns>カメラのState</returns>
	public CameraState GetCameraLevel()
	{
		return cameraState;
	}

	/// <summary>
	/// カメラ操作中
	/// </summary>
	/// <returns><c>true</c>, if draging was ised, <c>false</c> otherwise.</returns>
	public bool IsDraging()
	{
		return isDraging;
	}

	/// <summary>
	/// ラストタップリミット時のカメラ制御が終わったか確認
	/// </summary>
	public bool IsTapLimitCameraActionFinished()
	{
		// Both the return to centre and the zoom-out must finish.
		return moveToCenterFinished && cameraZoomOutFinished;
	}

	private void OpenTapLimitZoomMotion()
	{
		tapLimitMotionAnimator.enabled = true;
		tapLimitMotionAnimator.Play ("Zoom"); 
	}

	public void CameraMotionEnd()
	{
		transform.GetComponent<Animator> ().enabled = false;
		// Fixes the final size at 8 and marks the zoom-out finished.
		camera.orthographicSize = MaxTapComplete_CameraOrthographicSize;
		cameraZoomOutFinished = true;
	}

	private void CatchShake()
	{
		// The shake ranges are ±shakePositionFactor around the position at the moment of the call.
		savePosition = transform.position;

		lowRangeY = savePosition.y - shakePositionFactor;
		maxRangeY = savePosition.y + shakePositionFactor;

		lowRangeX = savePosition.x - shakePositionFactor;
		maxRangeX = savePosition.x + shakePositionFactor;
	}

	public void CameraShake()
	{
		if (_shakeTime <= 0f) {
			_shakeTime = shakeTime;
		}
		_lifeTime = 0;
		// Each call restarts the full duration.
		_lifeTime = shakeTime;
		CatchShake ();
	}

	private void Shake(){
		
		// After the countdown goes negative, the saved position is restored once and the shake
		// stops.
		if (_lifeTime < 0f) {
			
			transform.position = savePosition;
			_lifeTime = 0;
			
			return;
		}

		if (_lifeTime > 0) {

			_lifeTime -= Time.deltaTime;

			// Each frame picks a new random point within the ranges captured at the start, and
			// keeps the current z.
			float x = Random.Range(lowRangeX, maxRangeX);
			float y = Random.Range(lowRangeY, maxRangeY);

			transform.position = new Vector3(x, y, transform.position.z);

		}
	}
}
