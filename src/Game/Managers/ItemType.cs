namespace Game.Managers
{
    /// <summary>
    /// Shop items, in the same order as InApps.Ids.
    /// </summary>
    public enum ItemType
    {
        WEAPON,
        GRENADES,
        HEALTH,
        ARMOR
    }
}
