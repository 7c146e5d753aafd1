namespace Dungeon_Dive {
    /// <summary>
    /// The elemental token types. HealthBar indexes its four icons by this order.
    /// </summary>
    public enum Elements { Earth, Water, Air, Fire }
}
