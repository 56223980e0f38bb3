/*
 * Gathers constants shared across the game: animator parameter and state names for the player and
 * enemy, keys for saved values, input axis names, audio names and two reload durations.
 */
namespace Game
{
	public class GlobalConstants
	{
		/// <summary>
		/// Params are animator parameter names passed to SetBool or SetTrigger, as
		/// AnimEnemyController does, and Names are state names checked with IsName. Both must match
		/// the Animator Controller exactly, including case.
		/// </summary>
		public static class Animations
		{
			public static class Player
			{
				public static class Params
				{
					public static readonly string Shooting = "shooting";
					public static readonly string Reloading = "reloading";
				}

				public static class Names
				{
					public static readonly string Idle = "Stand";

					public static readonly string Shooting = "ShootGun";
					public static readonly string ReloadIN = "StartReloading";
					public static readonly string ReloadOUT = "FinishRealoading";
				}

				/// <summary>
				/// These are stored as fixed numbers here, not read from the animation clips.
				/// </summary>
				public static class Duration
				{
					public static readonly float ReloadINDuration = 0.667f;
					public static readonly float ReloadOUTDuration = 0.65f;
				}
			}

			public static class Enemy
			{
				public static class Params
				{
					public static readonly string Attacking = "attacking";
					public static readonly string Stun = "stun";
					public static readonly string Death = "death";
				}

				public static class Names
				{
					public static readonly string Run = "Run";
					public static readonly string Stun = "Stun";
					public static readonly string Attacking = "Attacking";
					public static readonly string Death = "Death";
				}
			}
		}

		/// <summary>
		/// Key names for saved values; each string must stay distinct so that two settings do not
		/// share one entry.
		/// </summary>
		public static class Persistence
		{
			public static readonly string TutorialDone = "TutorialDone";

			public static readonly string ItemLockPrefix = "ItemLock";
			public static readonly string ItemLockADModifier = "AD";
			public static readonly string ItemLockInAppModifier = "InApp";
			public static readonly string NextWeaponLockDate = "WeaponUnlockDate";
			public static readonly string NextGrenadesLockDate = "GrenadesUnlockDate";
			public static readonly string NextHealthLockDate = "HealthUnlockDate";
			public static readonly string NextArmorLockDate = "ArmorUnlockDate";

			public static readonly string NoAds = "NoAds";
			public static readonly string Score = "Score";
			
			public static readonly string MaxNumberEnemies = "MaxNumberEnemies";

			public static readonly string ConnectionAttemps = "ConnectionAttemps";
			public static readonly string Connected = "Connected";
		}

		public static class Player
		{
			/// <summary>
			/// Horizontal and Vertical are the default axis names in Unity's Input Manager.
			/// </summary>
			public static readonly string XAxesName = "Horizontal";
			public static readonly string YAxesName = "Vertical";
		}

		/// <summary>
		/// Identifier strings for audio entries.
		/// </summary>
		public static class Audio
		{
			public static readonly string Main = "main";

			public static readonly string Button = "button";
			public static readonly string Explosion = "explosion";
			public static readonly string Reload = "reload";
			public static readonly string Bullet = "bullet";
			public static readonly string RobotDeath = "robotDeath";
		}
	}
}
