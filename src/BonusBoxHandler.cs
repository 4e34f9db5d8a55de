/*
 * Runs an on-screen bonus box as a small state machine driven by Update. After InitBonusType, the
 * box drifts with SmoothDamp from its start point and swings between two loop points with random
 * jitter. TimeCountdown advances each Moving frame, and once it reaches timeCountdown the box
 * heads for the end point and hides. A click hands the bonus to BonusUiView.Instance and closes
 * the box, and Close always ends in Reset. Init must run first, because it fetches the Button that
 * InitBonusType adds listeners to.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BonusBoxHandler : BaseView {
  /// <summary>
  /// Threshold _timeCountdown must reach before the box switches to running away.
  /// </summary>
  public const float timeCountdown = 20f;

  private BonusType bonusType;
  /// <summary>
  /// The x smooth time (0.8) is longer than the y one (0.3), so vertical moves settle sooner and
  /// the path bends.
  /// </summary>
  private float _refXDamping = 0.8f;
  private float _refYDamping = 0.3f;
  /// <summary>
  /// SmoothDamp velocities shared by Moving and RunAway, so speed carries over between states;
  /// Reset does not clear them.
  /// </summary>
  private float _refFixX;
  private float _refFixY;
  private Vector3 chirimonMovingEndPosition = Vector3.zero;
  private Vector3 centerFactor = new Vector2(0, 1);
  private Vector3 center = Vector3.zero;

  [SerializeField] private Transform start;
  [SerializeField] private Transform end;
  [SerializeField] private Transform loopStart;
  [SerializeField] private Transform loopEnd;
  private Direction direction;
  private float _timeCountdown;
  private MovingState movingState = MovingState.Idle;
  [SerializeField] private bool isRunAway;
  /// <summary>
  /// Each loop target is offset by up to plus or minus this value on x and y.
  /// </summary>
  private float randomFactor = 1f;
  private Button box;
  [SerializeField] private bool isActive;
  private float movingSpeed = 3f;

  public override void Init() {
    base.Init();

    box = GetComponent<Button>();
    transform.position = start.position;
  }

  /// <summary>
  /// Listeners added here stay until Reset removes them all.
  /// </summary>
  public void InitBonusType(BonusType _bonusType) {
    isActive = true;
    bonusType = _bonusType;
    switch (_bonusType) {
      case BonusType.LittleGold:
      box.onClick.AddListener(OnClickLittleGold);
      break;

      case BonusType.ConstructSpeedUp:
      box.onClick.AddListener(OnClickConstructSpeedUp);
      break;

      case BonusType.GoldPopup:
      box.onClick.AddListener(OnClickGoldPopup);
      break;

      case BonusType.AutoTap:
      box.onClick.AddListener(OnClickAutoTapPopup);
      break;

      // FeverTime is granted at once with no click; the Close state set inside it is overwritten
      // below, so the box still moves.
      case BonusType.FeverTime:
      OnClickFeverTime();
      break;
    }

    // With direction at start (as Reset leaves it), reaching loopEnd first flips the box toward
    // loopStart.
    chirimonMovingEndPosition = loopEnd.position;
    movingState = MovingState.Moving;
  }

  /// <summary>
  /// Reached through the Close state; clearing isActive makes IsActive report the box as free
  /// again.
  /// </summary>
  private void Reset() {
    isActive = false;
    transform.position = start.position;
    chirimonMovingEndPosition = loopEnd.position;
    movingState = MovingState.Idle;
    _timeCountdown = 0;
    direction = Direction.start;
    isRunAway = false;
    box.onClick.RemoveAllListeners();
    ComponentUtils.SetActiveTransform(transform, false);
  }

  private void Update() {
    switch (movingState) {
      case MovingState.Moving: Moving(); TimeCountdown(); break;
      case MovingState.RunAway: RunAway(); break;
      case MovingState.Close: CloseBox(); break;
    }
  }

  private void TimeCountdown() {
    // Once runaway is flagged, the countdown stops, and Moving acts on Direction.end only after
    // reaching its current target.
    if (isRunAway) return;
    _timeCountdown = DateTimeUtils.CountUpSecond(_timeCountdown, 1);
    if (_timeCountdown >= timeCountdown) {
      isRunAway = true;
      direction = Direction.end;
      _timeCountdown = 0;
    } 
  }

  private void Lapse() {
    transform.Translate(Vector3.left * movingSpeed * Time.deltaTime, Space.World);
    if (Vector3.Distance(transform.position, end.position) < 0.1f) {
      movingState = MovingState.Close;
    }
  }

  private void Moving() {
    var pos = transform.position;
    pos.x = Mathf.SmoothDamp(pos.x, chirimonMovingEndPosition.x, ref _refFixX, _refXDamping);
    pos.y = Mathf.SmoothDamp(pos.y, chirimonMovingEndPosition.y, ref _refFixY, _refYDamping);
    transform.position = pos;

    // Example: with direction right, arriving within 0.3 of the jittered loopStart sets direction
    // left and picks a jittered loopEnd target.
    if (Vector3.Distance(transform.position, chirimonMovingEndPosition) < 0.3f) {
      if (direction == Direction.start) {
        direction = Direction.right;
        chirimonMovingEndPosition = loopStart.position + new Vector3(UnityEngine.Random.Range(-randomFactor, randomFactor), UnityEngine.Random.Range(-randomFactor, randomFactor), 0);
      } else if (direction == Direction.right) {
        direction = Direction.left;
        chirimonMovingEndPosition = loopEnd.position + new Vector3(UnityEngine.Random.Range(-randomFactor, randomFactor), UnityEngine.Random.Range(-randomFactor, randomFactor), 0);
      } else if (direction == Direction.left) {
        direction = Direction.right;
        chirimonMovingEndPosition = loopStart.position + new Vector3(UnityEngine.Random.Range(-randomFactor, randomFactor), UnityEngine.Random.Range(-randomFactor, randomFactor), 0);
      } else if (direction == Direction.end) {
        chirimonMovingEndPosition = end.position;
        movingState = MovingState.RunAway;
      }
    }
  }

  private void RunAway() {
    var pos = transform.position;
    pos.x = Mathf.SmoothDamp(pos.x, chirimonMovingEndPosition.x, ref _refFixX, _refXDamping);
    pos.y = Mathf.SmoothDamp(pos.y, chirimonMovingEndPosition.y, ref _refFixY, _refYDamping);
    transform.position = pos;

    // Uses a looser 0.5 arrival distance than Moving.
    if (Vector3.Distance(transform.position, chirimonMovingEndPosition) < 0.5f) {
      movingState = MovingState.Close;
    }
  }

  private void CloseBox() {
    Reset();
  }

  /// <summary>
  /// Reset happens on the next Update through CloseBox, not during the click.
  /// </summary>
  private void ClickedBox() {
    movingState = MovingState.Close;
  }

  public bool IsActive() {
    return isActive;
  }

  private void OnClickLittleGold() {
    BonusUiView.Instance.GetBonusGold();
    ClickedBox();
  }

  private void OnClickConstructSpeedUp() {
    BonusUiView.Instance.GetConstructSpeedUp();
    ClickedBox();
  }

  private void OnClickGoldPopup() {
    BonusUiView.Instance.OpenGoldPopup();
    ClickedBox();
  }

  private void OnClickAutoTapPopup() {
    BonusUiView.Instance.OpenAutoTapPopup();
    ClickedBox();
  }

  private void OnClickFeverTime() {
    BonusUiView.Instance.GetFeverTime();
    ClickedBox();
  }
}
