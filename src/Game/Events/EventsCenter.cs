/*
 * Maps event names to MessageWrapper entries and passes register, unregister and broadcast calls
 * on to the entry for that name.
 */
namespace Game.Events
{
	public class EventsCenter
	{
		protected System.Collections.Generic.Dictionary<string, MessageWrapper> _eventMessages;

		public EventsCenter()
		{
			_eventMessages = new System.Collections.Generic.Dictionary<string, MessageWrapper>();
		}

		public void Register( string _event, EventHandlerSignature function )
		{
			// An entry is created on first registration, so a handler can subscribe before any
			// code defines the event.
			if( !_eventMessages.ContainsKey( _event ) )
			{
				_eventMessages.Add( _event, new MessageWrapper() );
			}

			_eventMessages[_event].Register( function );
		}

		public void UnRegister( string _event, EventHandlerSignature function )
		{
			if( _eventMessages.ContainsKey( _event ) )
			{
				_eventMessages[_event].UnRegister( function );
			}
		}

		public void UnRegisterAll( string _event )
		{
			if( _eventMessages.ContainsKey( _event ) )
			{
				_eventMessages[_event].UnRegisterAll();
			}
		}

		public void Broadcast( string _event, UnityEngine.MonoBehaviour sender, MessageWrapper message )
		{
			// A broadcast to an unknown name is skipped without error. The message argument is
			// passed on separately from the stored entry.
			if( _eventMessages.ContainsKey( _event ) )
			{
				_eventMessages[_event].Broadcast( sender, message );
			}
		}
	}
}
