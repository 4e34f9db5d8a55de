// Stand-in for the FingerGestures plug-in: the gesture types it sends as OnDrag/OnPinch messages (Host.Drag and
// Host.Pinch send them to the main camera's object as the plug-in would).
using UnityEngine;

public enum ContinuousGesturePhase { None = 0, Started, Updated, Ended }

public class DragGesture
{
	public Vector2 DeltaMove { get; set; }
	public ContinuousGesturePhase Phase { get; set; }
}

public class PinchGesture
{
	public float Delta { get; set; }
	public ContinuousGesturePhase Phase { get; set; }
}
