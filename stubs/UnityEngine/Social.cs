// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms; Game Center, a sign-in service):
// the player is never signed in, so every report answers false.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		public static ILocalUser localUser { get; } = new LocalUser();

		public static void ReportProgress(string _achievementID, double _progress, Action<bool> _callback)
		{
			if (_callback != null) _callback(false);
		}

		sealed class LocalUser : ILocalUser
		{
			public bool authenticated { get { return false; } }
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	/// <summary>
	/// Unity's ILocalUser also has Authenticate, friends and underage.
	/// </summary>
	public interface ILocalUser
	{
		bool authenticated { get; }
	}

	public interface IAchievement { }
}
