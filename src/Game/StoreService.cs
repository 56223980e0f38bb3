/*
 * Holds static lookup tables from each store element to its Android or iOS achievement and
 * leaderboard ID, plus a list of achievement point values.
 */
using System.Collections.Generic;

namespace Game {
	public static class StoreService
	{
		/// <summary>
		/// The Android achievement IDs match these member names exactly, while the leaderboard
		/// entry in each table uses a different string.
		/// </summary>
		public enum Elements 
		{
			achievement_infantry,
			achievement_captain,
			achievement_colonel,
			achievement_major_general,
            achievement_general_of_army,
			
			leaderboard_score
		}

		/// <summary>
		/// Both tables hold an entry for every Elements value, so an indexer lookup with any member
		/// finds a string.
		/// </summary>
		public static Dictionary<Elements, string> AndroidIDs = new Dictionary<Elements, string>{
			{Elements.achievement_infantry,      "achievement_infantry"},
			{Elements.achievement_captain,       "achievement_captain"},
			{Elements.achievement_colonel, 		"achievement_colonel"},
			{Elements.achievement_major_general,  "achievement_major_general"},
            {Elements.achievement_general_of_army, "achievement_general_of_army"},
            {Elements.leaderboard_score,        "ANDROID_LEADERBOARD_ID_PLACEHOLDER"}
		};

		public static Dictionary<Elements, string> iOSIDs = new Dictionary<Elements, string>{
			{Elements.achievement_infantry,      "IOS_ACHIEVEMENT_1_ID_PLACEHOLDER"},
			{Elements.achievement_captain,       "IOS_ACHIEVEMENT_2_ID_PLACEHOLDER"},
			{Elements.achievement_colonel,       "IOS_ACHIEVEMENT_3_ID_PLACEHOLDER"},
			{Elements.achievement_major_general, "IOS_ACHIEVEMENT_4_ID_PLACEHOLDER"},
            {Elements.achievement_general_of_army, "IOS_ACHIEVEMENT_5_ID_PLACEHOLDER"},
			{Elements.leaderboard_score, 			"IOS_LEADERBOARD_ID_PLACEHOLDER"}
		};

		/// <summary>
		/// Five ascending values, one for each of the five achievement members of Elements.
		/// </summary>
		public static List<int> achievementPoints = new List<int> {15, 25, 40, 60, 100};
	}
}
