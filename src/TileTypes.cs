namespace Dungeon_Dive {
    /// <summary>
    /// The kinds of map tile. TriDTile indexes its seven models by this order.
    /// </summary>
    public enum TileTypes { Wall, Floor, Portal, Earthportal, Waterportal, Airportal, Fireportal }
}
