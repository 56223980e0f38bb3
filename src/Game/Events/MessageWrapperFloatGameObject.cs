/*
 * Adds a read-only GameObject to MessageWrapperFloat so that one message carries both values; the
 * parameterless constructor leaves the object null and the float 0.
 */
namespace Game.Events
{
	public class MessageWrapperFloatGameObject : MessageWrapperFloat
	{
		private UnityEngine.GameObject _messageGameObject;

		public MessageWrapperFloatGameObject() : base() {}

		public MessageWrapperFloatGameObject( float floatValue, UnityEngine.GameObject messageGameObject ) : base( floatValue )
		{
			_messageGameObject = messageGameObject;
		}

		public UnityEngine.GameObject MessageGameObject { get { return _messageGameObject; } }
	}
}
