namespace Game.Enemies
{
	/// <summary>
	/// Enemy kinds; analytics reports them shifted by one, so NORMAL must stay 0.
	/// </summary>
	public enum Type
	{
		NORMAL,
		FAST,
		HEAVY
	}
}
