// Stand-in for the Unity engine namespaces that src imports without using a type from them
// (UnityEngine.SceneManagement, UnityEngine.Rendering): one placeholder type each so that the imports resolve.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager { }
}

namespace UnityEngine.Rendering
{
	/// <summary>
	/// Only Off and On; Unity's ShadowCastingMode also has TwoSided and ShadowsOnly.
	/// </summary>
	public enum ShadowCastingMode { Off = 0, On = 1 }
}
