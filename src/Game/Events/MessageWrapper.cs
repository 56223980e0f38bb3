/*
 * Serves both as the payload passed to handlers and as a multicast event slot. Handlers added with
 * Register run in the order they were added when Broadcast is called, and Broadcast does nothing
 * if none are registered.
 */
using UnityEngine;

namespace Game.Events
{
    public class MessageWrapper
    {	
        public int NumberSubscriptions
        {
            get { return _event == null ? 0 : _event.GetInvocationList().Length; }
        }
		
		public void Register(EventHandlerSignature function)
		{
			_event += function;
		}
		
		public void UnRegister(EventHandlerSignature function)
		{
			_event -= function;
		}
		
		public void UnRegisterAll() 
		{
			_event = null;
		}
		
		public void Broadcast (MonoBehaviour sender, MessageWrapper message)
		{
			if (_event != null) 
			{
				_event(sender, message);
			}
		}
		
		private event EventHandlerSignature _event;
	}
}
