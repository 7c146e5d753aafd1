# Starting level generator: one walled room with no monsters. The hero faces the portal to level 1,
# and an elemental portal stands for each milestone that his progress has passed.
# Set by Level.GenerateLevel: level, mapSize, cellSize, levelNumber.
from Microsoft.Xna.Framework import Vector3
from Dungeon_Dive import TriDTile, TileTypes

level.Entities.Clear()

tiles = {}
for x in range(20, 27):
    for z in range(20, 27):
        tiles[(x, z)] = TileTypes.Floor

# The portal three tiles ahead of the hero; Earth to his left (A), Water to his right (D), Air
# behind him (S) and Fire in a far corner.
tiles[(23, 25)] = TileTypes.Portal
milestones = [(6, (26, 22), TileTypes.Earthportal), (11, (20, 22), TileTypes.Waterportal),
              (16, (23, 20), TileTypes.Airportal), (21, (20, 26), TileTypes.Fireportal)]
for (progress, spot, portalType) in milestones:
    if level.TPC.Progress >= progress:
        tiles[spot] = portalType

for ((x, z), tileType) in tiles.items():
    level.Tiles[x, z] = TriDTile(level.Game, Vector3(x * 200, 0, z * 200), tileType)

# Walls on every empty cell beside a floor close the room in.
for (x, z) in tiles:
    for dx in (-1, 0, 1):
        for dz in (-1, 0, 1):
            if (x + dx, z + dz) not in tiles and level.Tiles[x + dx, z + dz] is None:
                level.Tiles[x + dx, z + dz] = TriDTile(level.Game, Vector3((x + dx) * 200, 0, (z + dz) * 200), TileTypes.Wall)

level.TPC.Position = Vector3(23 * 200, 0, 22 * 200)
level.TPC.Rotation = 0
level.PortalPos = Vector3(23 * 200, 0, 25 * 200)
