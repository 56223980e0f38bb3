namespace Game.Managers
{
    /// <summary>
    /// Item tiers. NORMAL comes first, so it is the default selection.
    /// </summary>
    public enum ItemUnlockType
    {
        NORMAL,
        AD,
        INAPP
    }
}
