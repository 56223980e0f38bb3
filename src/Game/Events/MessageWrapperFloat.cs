/*
 * Adds a read-only float to MessageWrapper; the parameterless constructor leaves it at 0.
 */
namespace Game.Events
{
	public class MessageWrapperFloat : MessageWrapper
	{
		private float _floatValue;

		public MessageWrapperFloat() : base() {}

		public MessageWrapperFloat( float floatValue )
		{
			_floatValue = floatValue;
		}

		public float FloatValue { get { return _floatValue; } }
	}
}
