/*
 * Drives a ringing phone flyer through a small state machine. OpenFlyer enters Moving, and each
 * unpaused Update in that state counts up time and keeps the ring sound playing. When the count
 * reaches IntervalFlyerShowTime, the state switches to RunAway, which calls GiftUiView on every
 * frame. A click during Moving returns the flyer to Idle and notifies GiftUiView.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class PhoneHandler : BaseView
{
    /// <summary>
    /// Seconds spent in Moving; reset on timeout, close and Reset.
    /// </summary>
    private float _timeCountdown;

    private Button flyer;

    private Animator phoneAnimator;
    private MovingState movingState = MovingState.Idle;

    public override void Init()
    {
        base.Init();
        _timeCountdown = 0;
        flyer = transform.GetComponent<Button>();
        // This listener is removed again in NotifyDestroy.
        flyer.onClick.AddListener(OnClickFlyer);
        phoneAnimator = transform.GetComponent<Animator>();
    }

    public override void NotifyDestroy()
    {
        base.NotifyDestroy();
        flyer.onClick.RemoveAllListeners();
    }
    // Use this for initialization
    void Start()
    {
        Reset();
    }

    public void Reset()
    {
        // Clears the timer and hides the object but leaves movingState as it is.
        _timeCountdown = 0;
        transform.SetActiveTransform(false);
    }

    void Update()
    {
        // While time is stopped, no state advances, so the countdown pauses.
        if (GamePlayContext.Instance.view.IsTimeStop()) return;

        switch (movingState)
        {
            case MovingState.Moving:
                TimeCountdown();
                break;
            case MovingState.RunAway:
                // Runs every frame until another call changes movingState.
                RunAway();
                break;
            case MovingState.Close:
                CloseFlyer();
                break;
            default:
                break;
        }
    }

    void TimeCountdown()
    {
        _timeCountdown = DateTimeUtils.CountUpSecond(_timeCountdown, 1);
        if (_timeCountdown >= GiftEventConst.IntervalFlyerShowTime)
        {
            movingState = MovingState.RunAway;
            _timeCountdown = 0;
        }

        // Restarts the ring only when it is not already playing, so the sound repeats for as long
        // as Moving lasts.
        if (!SoundManager.Instance.IsPlayingSE("SE_Telphone"))
        {
            SoundManager.Instance.PlaySE("SE_Telphone");
        }
    }

    void OnClickFlyer()
    {
        // Clicks outside Moving are ignored, for example during run-away.
        if (movingState != MovingState.Moving) return;

        movingState = MovingState.Idle;
        GiftUiView.Instance.ClickedFlyer();

        SoundManager.Instance.StopSE("SE_Telphone");
        SoundManager.Instance.PlaySE("SE_Yes");
    }

    void RunAway()
    {
        GiftUiView.Instance.RunWayFlyer();
    }

    public void OpenFlyer()
    {
        movingState = MovingState.Moving;
        // Invoke looks up the method by its name string, so renaming ApplyVibration would silently
        // stop the vibration.
        Invoke("ApplyVibration", 0.2F);
    }

    public void CloseFlyer()
    {
        movingState = MovingState.Idle;
        _timeCountdown = 0;
        phoneAnimator.Play("Close");
    }

    void ApplyVibration()
    {
        if (SystemInfo.supportsVibration && OptionUiView.isVibrate)
        {
            Handheld.Vibrate();
        }
    }
}
