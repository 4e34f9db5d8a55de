// Stand-in for Unity's event system (UnityEngine.EventSystems): the pointer is over a UI element only during a
// Host.Click frame (a screen tap is not).
namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		static EventSystem s_Current;

		public static EventSystem current
		{
			// With no event system set, this stub makes one, unlike Unity, which gives null.
			get { return s_Current ? s_Current : (s_Current = new EventSystem()); }
			set { s_Current = value; }
		}

		public bool IsPointerOverGameObject() { return Input.overUI; }
		public bool IsPointerOverGameObject(int _pointerId) { return Input.overUI; }
	}
}
