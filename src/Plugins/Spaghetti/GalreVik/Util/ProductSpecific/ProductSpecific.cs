/*
 * Works out which build is running from Info.Info.CurrentPlatform and runs an action only for that
 * build. The first IsBuild query that matches stores its build in currentBuild, and later queries
 * are compared with that stored value. Because of this, the order of the first queries decides
 * later results.
 */
using System;
using Plugins.Spaghetti.GalreVik.Util.Info;

namespace Plugins.Spaghetti.GalreVik.Util.ProductSpecific
{
	public static class ProductSpecific
	{
		public enum BuildType
		{
			Windows,
			Osx,
			BpEvent,
			Venuefinder,
			WebGL,
			Aula,
			MeetDigital,
			None
		}

		/// <summary>
		/// Stays null until a case that compares the platform matches; only those cases ever assign
		/// it.
		/// </summary>
		private static BuildType? currentBuild = null;

		public static void ExecuteIfBuild(BuildType build, Action a)
		{
			if (IsBuild(build))
			{
				a();
			}
		}

		private static bool IsBuild(BuildType build)
		{
			if (!currentBuild.HasValue)
			{
				switch (build)
				{
					case BuildType.Windows:
						if (Info.Info.CurrentPlatform == Platform.Windows)
						{
							currentBuild = BuildType.Windows;
							return true;
						}

						return false;
					case BuildType.Osx:
						if (Info.Info.CurrentPlatform == Platform.Osx)
						{
							currentBuild = BuildType.Osx;
							return true;
						}

						return false;
					case BuildType.WebGL:
						return IsWebGL();
					case BuildType.BpEvent:
						return false;

					case BuildType.Venuefinder:
						if (Info.Info.CurrentPlatform == Platform.WebGL)
						{
							currentBuild = BuildType.Venuefinder;
							return true;
						}

						return false;
					case BuildType.Aula:
						return false;
					case BuildType.MeetDigital:
						if (Info.Info.CurrentPlatform == Platform.WebGL)
						{
							currentBuild = BuildType.MeetDigital;
							return true;
						}
						else return false;
					default:
						return false;
				}
			}
			else
			{
				// A WebGL query is recomputed through IsWebGL rather than compared with the stored
				// value. Two build types share the WebGL platform, so whichever is queried first
				// there gets stored and the other returns false from then on; IsWebGL itself
				// stores the first one it checks.
				return build == BuildType.WebGL ? IsWebGL() : build.Equals(currentBuild);
			}
		}

		private static bool IsAulaBuild()
		{
			return IsBuild(BuildType.Aula);
		}

		public static bool IsStandalone()
		{
			return IsBuild(BuildType.Osx) || IsBuild(BuildType.Windows);
		}

		public static bool IsWebGL()
		{
			return IsBuild(BuildType.Venuefinder) ||
			       IsBuild(BuildType.BpEvent) ||
			       IsBuild(BuildType.Aula);
		}
	}
}
