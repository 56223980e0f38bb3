/*
 * Lists the in-app product ids, together with a shared prefix string and a public key constant.
 */
namespace Game
{
	public static class InApps
	{
		public enum Ids
        {
			weapon1,
			grenades1,
			health1,
			armor1
        }

		/// <summary>
		/// Counts the enum members by reflection; with four Ids it returns 4.
		/// </summary>
		static public int GetIdsLength()
        {
			return System.Enum.GetValues( typeof( Ids ) ).Length;
        }

		public const string Prefix = "com.example.fps.zombie.survival.sniper.";

		public const string base64EncodedPublicKey = "YOUR_BASE64_ENCODED_PUBLIC_KEY";
	}
}
