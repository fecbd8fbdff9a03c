// Stand-in for the sign-in service: Unity's Social API (UnityEngine.Social, the
// UnityEngine.SocialPlatforms interfaces) as routed to Google Play Games, and the plug-in's
// GooglePlayGames.PlayGamesPlatform. There is no server behind it: sign-in succeeds on the device
// here, reported progress is kept in memory (Host.socialReports) and LoadAchievements returns it.
// Answers come on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement
	{
		string id { get; }
		double percentCompleted { get; }
		bool completed { get; }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public bool authenticated { get; set; }

			public void Authenticate(Action<bool> callback)
			{
				Host.Log("Social: signing in to Google Play Games");
				NextFrame.Run(() => {
					authenticated = true;
					Host.Log("Social: signed in");
					callback(true);
				});
			}
		}

		class Achievement : IAchievement
		{
			public string id { get; set; }
			public double percentCompleted { get; set; }
			public bool completed { get { return percentCompleted >= 100.0; } }
		}

		static LocalUser user = new LocalUser();
		internal static Dictionary<string, double> reports = new Dictionary<string, double>();

		static Social()
		{
			Host.onReset += () => {
				user = new LocalUser();
				reports.Clear();
			};
		}

		public static ILocalUser localUser
		{
			get { return user; }
		}

		public static void ShowAchievementsUI()
		{
			Host.Log("Social: would show the achievements screen (" + reports.Count + " reported)");
		}

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			Host.Log("Social: loading achievements");
			IAchievement[] loaded = user.authenticated
				? reports.Select(report => (IAchievement)new Achievement { id = report.Key, percentCompleted = report.Value }).ToArray()
				: new IAchievement[0];
			NextFrame.Run(() => callback(loaded));
		}

		// Kept only while signed in; the callback gets whether it was kept.
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool kept = user.authenticated;
			if (kept)
				reports[achievementID] = progress;
			Host.Log("Social: report progress " + achievementID + " = " + progress + (kept ? "" : " refused (not signed in)"));
			NextFrame.Run(() => callback(kept));
		}
	}

	public static partial class Host
	{
		// Achievement progress reported to the sign-in service: achievement id -> percent.
		public static IReadOnlyDictionary<string, double> socialReports
		{
			get { return Social.reports; }
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

		// Routes Social to Play Games.
		public static PlayGamesPlatform Activate()
		{
			Host.Log("PlayGames: activated as the Social platform");
			return instance;
		}
	}
}
