/*
 * Holds fixed identity values for the Android and iOS builds, such as store names, bundle IDs,
 * version strings and build numbers, plus one changeable account selector.
 */
namespace Game
{
	public static class BasicInfo
	{
		public enum Account
        {
			None,
			AlleTro,
			Wellanor,
			Dradarel,
			JalviTra
		}
		public const string Company = "Sample Studio S.L";
		public const string AndroidName = "FPS Zombie Survival Sniper";
		public const string IOSName = "Dead Hunter";
		public const string AndroidBundleID = "com.example.fps.zombie.survival.sniper";
		public const string IOSBundleID = "com.example.dead.hunter.free";
		public const string CodeGame = "FS005";
		public const string Version = "1.0.0";
		public const string VersionDev = "1.0.0.00";
		public const int IOSBuildVersion = 1;
		public const int AndroidBuildVersion = 4;
		public const string GATracking = "UA-XXXXXXXX-X";
		/// <summary>
		/// Unlike the constants above, this is a mutable static field, so any code can change it at
		/// run time; it starts at JalviTra.
		/// </summary>
		public static Account account = Account.JalviTra;
	}
}
