namespace Game.Events
{
	/// <summary>
	/// Shape of every event handler: the sender and the message that the event carries.
	/// </summary>
	public delegate void EventHandlerSignature( UnityEngine.MonoBehaviour sender, MessageWrapper message );
}
