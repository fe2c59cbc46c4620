/*
 * Builds a level once in Start. First every grid cell gets an empty Cell. Rooms are then placed by
 * random tries, each room in list order is joined to the next by a shortest path of empty cells,
 * and the last room's cells are marked as the exit. Only then are prefabs spawned: rooms first,
 * with doorways cut where path cells touch them, then one prefab per path cell. The grid, rooms
 * and pathCells fields carry the layout from step to step, so the steps must run in this order.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays rooms apart on a 3D grid, joins each room to the next with a hallway path (stairs where
/// it changes level), then spawns the rooms, hallways and stairs.
/// </summary>
public class Map_Generator : MonoBehaviour
{
    public enum CellType { None, Room, Hallway, Stairs }

    /// <summary>
    /// World size of one grid cell.
    /// </summary>
    public static float cellSize = 4f;

    [SerializeField] private MapPrefabs_SO mapPrefabs;
    [SerializeField] private Vector3Int gridSize;
    [SerializeField] private int roomCount;
    /// <summary>
    /// These are tries per room. A room that finds no place is left out with a warning, so rooms
    /// can end up with fewer than roomCount entries.
    /// </summary>
    [SerializeField] private int maxPlacementTries = 100;

    /// <summary>
    /// After Start's fill, every in-bounds cell holds a Cell object, later replaced by a room,
    /// hallway or stairs cell. GetCellType on it tells free cells from used ones.
    /// </summary>
    private Grid3D<Cell> grid;
    private List<Room_Data> rooms;
    /// <summary>
    /// Locations of the hallway and stairs cells from every join, in path order; used both to cut
    /// doorways and to spawn path prefabs.
    /// </summary>
    private List<Vector3Int> pathCells;

    private static readonly Vector3Int[] levelDirections =
    {
        new Vector3Int(1, 0, 0), new Vector3Int(-1, 0, 0), new Vector3Int(0, 0, 1), new Vector3Int(0, 0, -1)
    };
    private static readonly Vector3Int[] pathDirections =
    {
        new Vector3Int(1, 0, 0), new Vector3Int(-1, 0, 0), new Vector3Int(0, 0, 1), new Vector3Int(0, 0, -1),
        new Vector3Int(0, 1, 0), new Vector3Int(0, -1, 0)
    };

    private void Start()
    {
        grid = new Grid3D<Cell>(gridSize);
        // Filling every cell matters because RoomFits and IsFree call GetCellType on any in-bounds
        // cell, which would throw on a null.
        for (int x = 0; x < gridSize.x; x++)
            for (int y = 0; y < gridSize.y; y++)
                for (int z = 0; z < gridSize.z; z++)
                    grid[new Vector3Int(x, y, z)] = new Cell();

        rooms = new List<Room_Data>();
        pathCells = new List<Vector3Int>();
        for (int i = 0; i < roomCount; i++)
        {
            PlaceRoom();
        }
        // Chains rooms in placement order: 0 to 1, 1 to 2 and so on. Each path is written into the
        // grid before the next search, so later paths go around earlier ones.
        for (int i = 0; i + 1 < rooms.Count; i++)
        {
            JoinRooms(rooms[i], rooms[i + 1]);
        }
        if (rooms.Count > 0)
        {
            Room_Data last = rooms[rooms.Count - 1];
            foreach (Vector3Int location in RoomCells(last))
            {
                ((Cell_Room)grid[location]).SetExit();
            }
        }
        SpawnRooms();
        SpawnPathCells();
    }

    private void PlaceRoom()
    {
        Vector3 center = (Vector3)gridSize / 2f;
        for (int tries = 0; tries < maxPlacementTries; tries++)
        {
            int prefabIndex = Random.Range(0, mapPrefabs.roomPrefabs.Length);
            Vector3Int size = mapPrefabs.roomPrefabs[prefabIndex].GetComponent<Room_Settings>().roomData.size;
            Vector3Int location = Utility_Vector.RandomIntPositionInCube(center, gridSize);
            if (!RoomFits(location, size))
                continue;

            Room_Data room = new Room_Data();
            room.type = CellType.Room;
            room.location = location;
            room.prefabIndex = prefabIndex;
            room.size = size;
            // All cells of one room share the same Room_Data object; RoomNeighbour compares that
            // reference to tell rooms apart.
            foreach (Vector3Int cellLocation in RoomCells(room))
            {
                Cell_Room cell = new Cell_Room(cellLocation, grid);
                cell.data = room;
                grid[cellLocation] = cell;
            }
            rooms.Add(room);
            return;
        }
        Debug.LogWarning("Map_Generator: no place found for room " + rooms.Count + " after " + maxPlacementTries + " tries");
    }

    /// <summary>
    /// All cells in bounds and empty, and no room in the ring one cell around it on its levels.
    /// </summary>
    private bool RoomFits(Vector3Int location, Vector3Int size)
    {
        // The x and z ranges reach one cell past each side, but y does not. For location (2,0,3)
        // and size (2,1,2), x runs 1 to 4 and z 2 to 5 on level 0, and only x 2 to 3, z 3 to 4 are
        // room cells. So rooms on one level stay at least one cell apart, while stacked rooms may
        // touch.
        for (int x = location.x - 1; x <= location.x + size.x; x++)
            for (int y = location.y; y < location.y + size.y; y++)
                for (int z = location.z - 1; z <= location.z + size.z; z++)
                {
                    Vector3Int cell = new Vector3Int(x, y, z);
                    bool inRoom = x >= location.x && x < location.x + size.x && z >= location.z && z < location.z + size.z;
                    // Ring cells outside the grid are skipped, so a room may lie against the grid
                    // edge; a room cell outside the grid fails the test.
                    if (!grid.InBounds(cell))
                    {
                        if (inRoom)
                            return false;
                        continue;
                    }
                    if (grid[cell].GetCellType() != CellType.None)
                        return false;
                }
        return true;
    }

    private IEnumerable<Vector3Int> RoomCells(Room_Data room)
    {
        for (int x = 0; x < room.size.x; x++)
            for (int y = 0; y < room.size.y; y++)
                for (int z = 0; z < room.size.z; z++)
                    yield return room.location + new Vector3Int(x, y, z);
    }

    /// <summary>
    /// The cell of this room that is a same-level neighbour of location, or null.
    /// </summary>
    private Cell_Room RoomNeighbour(Vector3Int location, Room_Data room)
    {
        // Directions are checked in the order +x, -x, +z, -z, so a cell touching the room on two
        // sides gets the first match. Neighbours outside the grid are skipped.
        foreach (Vector3Int dir in levelDirections)
        {
            Vector3Int neighbour = location + dir;
            if (grid.InBounds(neighbour) && grid[neighbour] is Cell_Room roomCell && roomCell.data == room)
                return roomCell;
        }
        return null;
    }

    private bool IsFree(Vector3Int location)
    {
        return grid.InBounds(location) && grid[location].GetCellType() == CellType.None;
    }

    /// <summary>
    /// Breadth-first search through empty cells, from any empty cell beside room a to any empty
    /// cell beside room b.
    /// </summary>
    private List<Vector3Int> FindPath(Room_Data a, Room_Data b)
    {
        Dictionary<Vector3Int, Vector3Int> cameFrom = new Dictionary<Vector3Int, Vector3Int>();
        Queue<Vector3Int> queue = new Queue<Vector3Int>();
        // Seeds are the free cells horizontally beside room a. Each one points to itself in
        // cameFrom, which marks where a path begins and keeps a seed shared by two room cells from
        // being queued twice.
        foreach (Vector3Int roomCell in RoomCells(a))
        {
            foreach (Vector3Int dir in levelDirections)
            {
                Vector3Int start = roomCell + dir;
                if (IsFree(start) && !cameFrom.ContainsKey(start))
                {
                    cameFrom[start] = start;
                    queue.Enqueue(start);
                }
            }
        }

        while (queue.Count > 0)
        {
            Vector3Int current = queue.Dequeue();
            // The goal test happens on dequeue. Because the search is breadth-first over unit
            // steps, the first cell found beside b ends a path with the fewest cells; a seed
            // already beside b gives a one-cell path.
            if (RoomNeighbour(current, b) != null)
            {
                List<Vector3Int> path = new List<Vector3Int>();
                path.Add(current);
                while (cameFrom[current] != current)
                {
                    current = cameFrom[current];
                    path.Add(current);
                }
                path.Reverse();
                return path;
            }
            foreach (Vector3Int dir in pathDirections)
            {
                Vector3Int next = current + dir;
                if (IsFree(next) && !cameFrom.ContainsKey(next))
                {
                    cameFrom[next] = current;
                    queue.Enqueue(next);
                }
            }
        }
        // Null when room a has no free cell beside it or b cannot be reached.
        return null;
    }

    private void JoinRooms(Room_Data a, Room_Data b)
    {
        List<Vector3Int> path = FindPath(a, b);
        if (path == null)
        {
            Debug.LogWarning("Map_Generator: no hallway path from room at " + a.location + " to room at " + b.location);
            return;
        }

        // A cell from which the path steps up or down holds stairs.
        List<Cell> cells = new List<Cell>();
        for (int i = 0; i < path.Count; i++)
        {
            // For the path (5,0,2), (5,1,2), (6,1,2), the first cell steps up and becomes stairs,
            // and the other two become hallways; the last cell is never stairs.
            bool changesLevel = i + 1 < path.Count && path[i + 1].y != path[i].y;
            Cell cell = changesLevel ? new Cell_Stairs(path[i], grid) : new Cell_Hallway(path[i], grid);
            grid[path[i]] = cell;
            cells.Add(cell);
            pathCells.Add(path[i]);
        }

        // Links the chain room a, path cells, room b in both directions. Both ends find a room
        // cell: path[0] is a seed beside a, and the search stopped beside b.
        cells[0].SetPrevious(RoomNeighbour(path[0], a));
        for (int i = 0; i + 1 < cells.Count; i++)
        {
            cells[i].SetNext(cells[i + 1]);
            cells[i + 1].SetPrevious(cells[i]);
        }
        cells[cells.Count - 1].SetNext(RoomNeighbour(path[path.Count - 1], b));
    }

    private void SpawnRooms()
    {
        foreach (Room_Data room in rooms)
        {
            GameObject go = Instantiate(mapPrefabs.roomPrefabs[room.prefabIndex], (Vector3)room.location * cellSize, Quaternion.identity);
            room.go = go;
            Room_Settings roomSettings = go.GetComponent<Room_Settings>();
            roomSettings.roomData = room;
            roomSettings.SetUpWalls();

            // Doorways: remove the wall between the room and each hallway or stairs cell beside it.
            foreach (Vector3Int pathCell in pathCells)
            {
                if (RoomNeighbour(pathCell, room) == null)
                    continue;
                // The key is the path cell's offset from the room's corner, and that cell lies
                // outside the room. For example, path cell (4,0,3) beside a room at (2,0,3) of
                // width 2 gives (2,0,0). Any path cell beside the room counts, even one from a
                // join between other rooms; an offset with no wall is ignored.
                Vector3Int key = pathCell - room.location;
                if (roomSettings.wallsDictionary.ContainsKey(key))
                {
                    Destroy(roomSettings.wallsDictionary[key]);
                }
            }
        }
    }

    private void SpawnPathCells()
    {
        foreach (Vector3Int location in pathCells)
        {
            GameObject prefab;
            Vector3 forward;
            if (grid[location] is Cell_Stairs stairs)
            {
                Cell_Stairs.PrefabAndRotation choice = stairs.GetPrefabandRotation(mapPrefabs);
                prefab = choice.go;
                forward = choice.forward;
            }
            else
            {
                Cell_Hallway.PrefabAndRotation choice = ((Cell_Hallway)grid[location]).GetPrefabandRotation(mapPrefabs);
                prefab = choice.go;
                forward = choice.forward;
            }

            if (prefab == null)
            {
                Debug.Log("Map_Generator: no prefab fits " + grid[location].GetCellType() + " cell " + location);
                continue;
            }
            Instantiate(prefab, (Vector3)location * cellSize, Quaternion.LookRotation(forward));
        }
    }
}
