# Level generator: a room in each cellSize by cellSize cell of the map, the rooms joined by
# corridors, the hero in one room and the portal in the room farthest from him, and monsters that
# grow in number and strength with levelNumber.
# Set by Level.GenerateLevel: level, mapSize, cellSize, levelNumber.
from System import Random, TimeSpan
from Microsoft.Xna.Framework import Vector3
from Dungeon_Dive import TriDTile, TileTypes, Monster

rand = Random()
cells = mapSize // cellSize
floor = set()
rooms = []

for cx in range(cells):
    for cz in range(cells):
        width = rand.Next(3, cellSize - 2)
        depth = rand.Next(3, cellSize - 2)
        x0 = cx * cellSize + 1 + rand.Next(cellSize - 2 - width)
        z0 = cz * cellSize + 1 + rand.Next(cellSize - 2 - depth)
        for x in range(x0, x0 + width):
            for z in range(z0, z0 + depth):
                floor.add((x, z))
        rooms.append((x0 + width // 2, z0 + depth // 2))

# Each room is joined to the next one across and down, so every room can be reached.
def corridor(a, b):
    for x in range(min(a[0], b[0]), max(a[0], b[0]) + 1):
        floor.add((x, a[1]))
    for z in range(min(a[1], b[1]), max(a[1], b[1]) + 1):
        floor.add((b[0], z))

for i in range(len(rooms)):
    if i % cells + 1 < cells:
        corridor(rooms[i], rooms[i + 1])
    if i + cells < len(rooms):
        corridor(rooms[i], rooms[i + cells])

hero = rooms[rand.Next(len(rooms))]
portal = max(rooms, key=lambda r: (r[0] - hero[0]) ** 2 + (r[1] - hero[1]) ** 2)

# Levels 5, 10, 15 and 20 hold the elemental portal of the block that follows.
portalType = TileTypes.Portal
if levelNumber % 5 == 0 and levelNumber <= 20:
    portalType = [TileTypes.Earthportal, TileTypes.Waterportal, TileTypes.Airportal, TileTypes.Fireportal][levelNumber // 5 - 1]

for (x, z) in floor:
    tileType = TileTypes.Floor
    if (x, z) == portal:
        tileType = portalType
    level.Tiles[x, z] = TriDTile(level.Game, Vector3(x * 200, 0, z * 200), tileType)

# Walls on every empty cell beside a floor close the map in.
for (x, z) in floor:
    for dx in (-1, 0, 1):
        for dz in (-1, 0, 1):
            if (x + dx, z + dz) not in floor and level.Tiles[x + dx, z + dz] is None:
                level.Tiles[x + dx, z + dz] = TriDTile(level.Game, Vector3((x + dx) * 200, 0, (z + dz) * 200), TileTypes.Wall)

level.TPC.Position = Vector3(hero[0] * 200, 0, hero[1] * 200)
level.TPC.Rotation = 0
level.PortalPos = Vector3(portal[0] * 200, 0, portal[1] * 200)

# Monsters stand on floor at least eight tiles from the hero, at the heights and scales that the
# console's create commands use.
level.Entities.Clear()
kinds = [("golem1", 120, 0.5), ("watere", 2, 8.0), ("wisp", 2, 1.0)]
strength = min(3, 1 + levelNumber // 8)
spots = [p for p in floor if p != portal and abs(p[0] - hero[0]) + abs(p[1] - hero[1]) > 8]
for n in range(min(2 + levelNumber, len(spots))):
    (x, z) = spots.pop(rand.Next(len(spots)))
    (name, height, scale) = kinds[rand.Next(len(kinds))]
    monster = Monster(level.Game, level, name, strength)
    monster.Position = Vector3(x * 200, height, z * 200)
    monster.Scale = scale
    monster.CurrentAnim = "walk"
    monster.Speed = 2
    monster.FrameDelay = TimeSpan.FromMilliseconds(200)
    monster.Play()
    level.Entities.Add(monster)
