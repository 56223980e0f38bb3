/*
 * Extends EventsCenter by creating the five game event entries up front, keyed by the public name
 * strings.
 */
namespace Game.Events
{
	public class DefaultEventsCenter : EventsCenter
	{
		public static readonly string OnEnemyHit = "OnEnemyHit";
		public static readonly string OnEnemyDie = "OnEnemyDie";
		public static readonly string OnPlayerHit = "OnPlayerHit";
		public static readonly string OnPlayerThrowGrenade = "OnPlayerThrowGrenade";
		public static readonly string OnPlayerDie = "OnPlayerDie";

		public DefaultEventsCenter() : base()
		{
			// Only OnEnemyHit gets a float-plus-GameObject wrapper. Dictionary.Add throws on a
			// duplicate name, and the dictionary the base constructor creates is empty, so none
			// occurs here.
			_eventMessages.Add( OnEnemyHit, new MessageWrapperFloatGameObject() );
			_eventMessages.Add( OnEnemyDie, new MessageWrapper() );
			_eventMessages.Add( OnPlayerHit, new MessageWrapper() );
			_eventMessages.Add( OnPlayerThrowGrenade, new MessageWrapper() );
			_eventMessages.Add( OnPlayerDie, new MessageWrapper() );
		}
	}
}
