/*
 * Moves a clickable UI flyer through a per-frame state machine. OpenFlyer starts it moving, Update
 * advances it each frame unless game time is stopped, and CloseFlyer makes the next frame reset it
 * hidden at the start point. While roaming, it alternates between damped moves to random points on
 * the loop bounds and timed waits. Once the show interval elapses during movement, the next
 * arrival or wait expiry sends it toward the end point, where it notifies the gift view.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class FlyerHandler : BaseView
{
	/// <summary>
	/// These are the per-axis velocities that SmoothDamp reads and updates across frames.
	/// </summary>
	private float _refFixX = 0;
	private float _refFixY = 0;
	/// <summary>
	/// These are the per-axis smoothing times. Unequal values make x and y settle at different
	/// rates, which curves the path. Both are re-rolled between 0.3 and 0.8 after each wait.
	/// </summary>
	private float _refXDamping = 0.8f;
	private float _refYDamping = 0.3f;
	
	[SerializeField]
	private Transform start;
	[SerializeField]
	private Transform end;
	[SerializeField]
	private Transform loopStart;
	[SerializeField]
	private Transform loopEnd;
	
	Vector3 movingEndPosition = Vector3.zero;
	
	MovingState movingState = MovingState.Idle;
	Direction direction;
	
	float _timeCountdown = 0;
	float _waitTime = 0;
	float randomFactor = 1;
	
	Button flyer;
	Transform flyerImage;
	
	public override void Init()
	{
		base.Init();
		
		_timeCountdown = 0;
		_waitTime = 0;
		
		flyerImage = this.transform.FindChild("Image");
		
		flyer = this.GetComponent<Button>();
		flyer.onClick.AddListener(OnClickFlyer);
	}
	
	public override void NotifyDestroy()
	{
		base.NotifyDestroy();
		
		flyer.onClick.RemoveAllListeners();
	}
	
	void Start()
	{
		// Reset uses flyerImage, which only Init assigns, so Init must have run before Start.
		Reset();
	}
	
	public void Reset()
	{
		this.transform.position = start.position;
		flyerImage.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
		GetNextPosition();
		movingState = MovingState.Idle;
		_timeCountdown = 0;
		direction = Direction.start;
		
		ComponentUtils.SetActiveTransform(this.transform,false);
	}
	
	void Update()
	{
		if (GamePlayContext.Instance.view.IsTimeStop())
		{
			return;
		}
		
		// Idle has no case, so the flyer stays still until OpenFlyer is called.
		switch(movingState)
		{
		case MovingState.Moving:
			TimeCountdown();
			Moving();
			break;
		case MovingState.Waiting:
			WaitTimeCountUp();
			break;
		case MovingState.RunAway:
			RunAway();
			break;
		case MovingState.Close:
			MovingEnd();
			break;
		}
	}

	void TimeCountdown()
	{
		// The countdown only advances in the Moving state, so time spent waiting does not count
		// toward the show interval.
		_timeCountdown = DateTimeUtils.CountUpSecond(_timeCountdown, 1);
		if (_timeCountdown >= GiftEventConst.IntervalFlyerShowTime)
		{
			direction = Direction.end;
			_timeCountdown = 0;
		}
	}
	
	void WaitTimeCountUp()
	{
		_waitTime += Time.deltaTime;
		
		if (_waitTime >= GiftEventConst.FlyerWaitTime)
		{
			_waitTime = 0;
			SetNextDampingTime();
			
			if (direction == Direction.end)
			{
				flyerImage.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
				
				movingEndPosition = end.position;
				movingState = MovingState.RunAway;
			}
			else
			{
				GetNextPosition();	//找下一個目標
				
				// The flyer is rotated 0 when the new target lies to its left, and 180 otherwise.
				if (this.transform.position.x > movingEndPosition.x)
				{
					flyerImage.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
				}
				else
				{
					flyerImage.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
				}
				
				movingState = MovingState.Moving;
			}
		}
	}
	
	void Moving()
	{
		Vector3 position = this.transform.position;
		
		position.x = Mathf.SmoothDamp(position.x, movingEndPosition.x, ref _refFixX, _refXDamping);
		position.y = Mathf.SmoothDamp(position.y, movingEndPosition.y, ref _refFixY, _refYDamping);
		this.transform.position = position;
		
		// The Vector2 conversion drops z from the arrival check.
		if (Vector2.Distance(this.transform.position, movingEndPosition) < 0.1f)
		{
			if (direction == Direction.end)
			{
				flyerImage.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
				
				movingEndPosition = end.position;
				movingState = MovingState.RunAway;
			}
			else
			{
				movingState = MovingState.Waiting;
			}
		}
	}
	
	void RunAway()
	{
		Vector3 position = this.transform.position;
		
		position.x = Mathf.SmoothDamp(position.x, movingEndPosition.x, ref _refFixX, _refXDamping);
		position.y = Mathf.SmoothDamp(position.y, movingEndPosition.y, ref _refFixY, _refYDamping);
		this.transform.position = position;
		
		// The end point is fixed while running away, so this stays true on later frames and the
		// view call repeats every frame until the state changes.
		if (Vector3.Distance(this.transform.position, movingEndPosition) < 0.1f)
		{
			GiftUiView.Instance.RunWayFlyer();
		}
	}
	
	void MovingEnd()
	{
		Reset();
	}
	
	void OnClickFlyer()
	{
		GiftUiView.Instance.ClickedFlyer();
		SoundManager.Instance.PlaySE("SE_Yes");
	}
	
	public void OpenFlyer()
	{
		movingState = MovingState.Moving;
	}
	
	public void CloseFlyer()
	{
		movingState = MovingState.Close;
	}
	
	void SetNextDampingTime()
	{
		_refXDamping = UnityEngine.Random.Range(0.3f, 0.8f);
		_refYDamping = UnityEngine.Random.Range(0.3f, 0.8f);
	}
	
	void GetNextPosition()
	{
		float targetX = 0;
		float targetY = 0;
		
		// An even roll picks a random x and snaps y to whichever loop edge is farther from the
		// current y. An odd roll does the same with the axes swapped. For example, y=1 with
		// loopStart.y=0 and loopEnd.y=4 gives distances 1 and 3, so the target y is 4.
		int randomNum = UnityEngine.Random.Range(0,100);
		
		if (randomNum % 2 == 0)
		{
			targetX = UnityEngine.Random.Range(loopEnd.position.x, loopStart.position.x);
			
			float dy_0 = Mathf.Abs(loopStart.position.y - this.transform.position.y);
			float dy_1 = Mathf.Abs(loopEnd.position.y - this.transform.position.y);
			
			targetY = dy_0 > dy_1 ? loopStart.position.y : loopEnd.position.y;
			
			movingEndPosition = new Vector3(targetX, targetY, 0);
		}
		else
		{
			targetY = UnityEngine.Random.Range(loopStart.position.y, loopEnd.position.y);
			
			float dx_0 = Mathf.Abs(loopStart.position.x - this.transform.position.x);
			float dx_1 = Mathf.Abs(loopEnd.position.x - this.transform.position.x);
			
			targetX = dx_0 > dx_1 ? loopStart.position.x : loopEnd.position.x;
			
			movingEndPosition = new Vector3(targetX, targetY, 0);
		}
	}
}
