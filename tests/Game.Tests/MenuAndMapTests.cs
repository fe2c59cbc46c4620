/*
 * Tests cover the main menu's buttons and the generated map. They check that the loader scene
 * passes to map generation, that generated rooms don't overlap, and that each hallway or stairs
 * piece faces a way its rules fit its neighbours. A breadth-first search checks that all rooms are
 * connected, and that walls are open exactly at doorways. Smaller tests cover rule rotation,
 * random cell picks, hallway prefab choice and a room's wall keys. Cell and Cells turn world
 * positions and room boxes into the grid cells that the map checks compare.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using CellType = Map_Generator.CellType;
using Direction = Utility_RuleGeneration.ForwardDirection;

public class MenuAndMapTests
{
    [Fact]
    public void Play_shows_the_loading_scene_for_a_frame_then_loads_map_generation_and_quit_ends_the_program()
    {
        Play.Scene("MainMenu");
        // Clicking Play leaves exactly one Loader_CallBack for a step; after it the loader is gone
        // and a single Map_Generator exists.
        Program.Click("Play");
        Assert.Single(Play.All<Loader_CallBack>());
        Play.Input("1");
        Assert.Empty(Play.All<Loader_CallBack>());
        Assert.Single(Play.All<Map_Generator>());

        Play.Scene("MainMenu");
        // Quit is seen only through Host.QuitRequested.
        Program.Click("Quit");
        Assert.True(Host.QuitRequested);
    }

    /// <summary>
    /// World position to grid cell: divide by Map_Generator.cellSize and round each axis, so a
    /// scaled position of (2.4, 0, -1.6) gives the cell (2, 0, -2).
    /// </summary>
    static Vector3Int Cell(Vector3 position)
    {
        Vector3 p = position / Map_Generator.cellSize;
        return new Vector3Int(Mathf.RoundToInt(p.x), Mathf.RoundToInt(p.y), Mathf.RoundToInt(p.z));
    }

    /// <summary>
    /// Yields size.x * size.y * size.z cells, counting up from the room's location on each axis
    /// with x outermost; a size of 0 on any axis yields none.
    /// </summary>
    static IEnumerable<Vector3Int> Cells(Room_Data room)
    {
        for (int x = 0; x < room.size.x; x++)
            for (int y = 0; y < room.size.y; y++)
                for (int z = 0; z < room.size.z; z++)
                    yield return room.location + new Vector3Int(x, y, z);
    }

    /// <summary>
    /// The four horizontal neighbours; the search adds up and down under extra rules.
    /// </summary>
    static readonly Vector3Int[] Beside = { Vector3Int.right, Vector3Int.left, Vector3Int.forward, Vector3Int.back };

    [Fact]
    public void Map_generation_places_rooms_apart_joined_by_fitting_hallways_and_stairs_with_doorways_open()
    {
        // Loaded with 1 here and with 2 later; the test expects the two maps' room locations to
        // differ.
        Play.Scene("MapGeneration", 1);
        Play.Input("1");
        var rooms = Play.All<Room_Settings>().ToList();
        var pieces = Play.All<PlacementRuleDescription>().ToList();
        Assert.Equal(5, rooms.Count);
        Assert.Contains(pieces, p => p.name.StartsWith("Stairs"));

        var types = new Dictionary<Vector3Int, CellType>();
        // Each room cell may be claimed only once; a failed TryAdd means two rooms share a cell.
        foreach (var room in rooms)
            foreach (var cell in Cells(room.roomData))
                Assert.True(types.TryAdd(cell, CellType.Room), "rooms overlap at " + cell);
        // Add throws on a cell already taken, so a piece inside a room or on another piece fails
        // the test.
        foreach (var piece in pieces)
            types.Add(Cell(piece.transform.position), piece.name.StartsWith("Stairs") ? CellType.Stairs : CellType.Hallway);
        // Cells nobody claimed read as None.
        CellType TypeAt(Vector3Int cell) => types.TryGetValue(cell, out var type) ? type : CellType.None;

        // Every hallway and stairs object stands with a facing whose rules fit its neighbours.
        foreach (var piece in pieces)
        {
            // Rules are built before they are read; the facing is the one of four whose world
            // direction lies within 0.01 of the piece's forward, and First throws if none does.
            piece.InitializeRules();
            Vector3 forward = piece.transform.forward;
            Direction facing = new[] { Direction.Front, Direction.Back, Direction.Left, Direction.Right }
                .First(d => Vector3.Distance(Utility_RuleGeneration.getForwardWorldDirection(d), forward) < 0.01f);
            // Each rotated offset, added to the piece's cell, must hold one of the types that rule
            // allows.
            foreach (var rule in Utility_RuleGeneration.RotateRuleByCoordinates(piece.GetRules(), facing))
                Assert.Contains(TypeAt(Cell(piece.transform.position) + rule.Key), rule.Value);
        }

        // Every room is reached from the first through hallway and stairs cells.
        var reached = new HashSet<Vector3Int>(Cells(rooms[0].roomData));
        var queue = new Queue<Vector3Int>(reached);
        while (queue.Count > 0)
        {
            Vector3Int cell = queue.Dequeue();
            foreach (var step in Beside.Concat(new[] { Vector3Int.up, Vector3Int.down }))
            {
                Vector3Int next = cell + step;
                // Sideways steps go to any claimed cell; up or down steps go only between two
                // non-room cells with stairs at one end or both, so rooms are never entered
                // vertically.
                bool walk = step.y == 0 ? TypeAt(next) != CellType.None
                    : TypeAt(cell) != CellType.Room && TypeAt(next) != CellType.Room && (TypeAt(cell) == CellType.Stairs || TypeAt(next) == CellType.Stairs);
                if (walk && reached.Add(next)) queue.Enqueue(next);
            }
        }
        // Reaching a room's location cell counts as reaching that room.
        Assert.All(rooms, room => Assert.Contains(room.roomData.location, reached));

        // The wall where a hallway or stairs cell meets a room is gone; the others stand.
        foreach (var room in rooms)
            foreach (var wall in room.wallsDictionary)
            {
                // Each key is the offset from the room's location to the cell beyond that wall; a
                // null wall means it was removed, and this must match a hallway or stairs cell
                // there.
                Vector3Int outside = room.roomData.location + wall.Key;
                bool doorway = TypeAt(outside) == CellType.Hallway || TypeAt(outside) == CellType.Stairs;
                Assert.Equal(doorway, wall.Value == null);
            }

        var firstMap = rooms.Select(r => r.roomData.location).ToList();
        Play.Scene("MapGeneration", 2);
        Play.Input("1");
        Assert.NotEqual(firstMap, Play.All<Room_Settings>().Select(r => r.roomData.location).ToList());
    }

    [Fact]
    public void Rules_turn_with_the_facing_and_each_facing_points_its_world_way()
    {
        var rule = new Dictionary<Vector3Int, List<CellType>> { [new Vector3Int(1, 0, 2)] = new List<CellType> { CellType.Room } };
        // Front returns the same dictionary instance, not a copy.
        Assert.Same(rule, Utility_RuleGeneration.RotateRuleByCoordinates(rule, Direction.Front));
        // Worked with (1, 0, 2): Back negates x and z, Left gives (-z, 0, x) = (-2, 0, 1), and
        // Right gives (z, 0, -x) = (2, 0, -1).
        Assert.Equal(new Vector3Int(-1, 0, -2), Utility_RuleGeneration.RotateRuleByCoordinates(rule, Direction.Back).Keys.Single());
        Assert.Equal(new Vector3Int(-2, 0, 1), Utility_RuleGeneration.RotateRuleByCoordinates(rule, Direction.Left).Keys.Single());
        Assert.Equal(new Vector3Int(2, 0, -1), Utility_RuleGeneration.RotateRuleByCoordinates(rule, Direction.Right).Keys.Single());

        // A rule's front offset, turned to a facing, is that facing's world direction.
        var front = new Dictionary<Vector3Int, List<CellType>> { [Vector3Int.forward] = new List<CellType>() };
        // The forward offset turned to each facing must equal that facing's world direction,
        // compared through the implicit Vector3Int-to-Vector3 conversion.
        foreach (Direction d in new[] { Direction.Front, Direction.Back, Direction.Left, Direction.Right })
            Assert.Equal((Vector3)Utility_RuleGeneration.RotateRuleByCoordinates(front, d).Keys.Single(), Utility_RuleGeneration.getForwardWorldDirection(d));
    }

    [Fact]
    public void A_random_cell_stays_inside_its_box()
    {
        for (int i = 0; i < 200; i++)
        {
            // The allowed ranges are the first vector plus or minus half the second, ends
            // included: 5 ± 2 gives 3 to 7 and 1 ± 1 gives 0 to 2, over 200 draws.
            Vector3Int cell = Utility_Vector.RandomIntPositionInCube(new Vector3(5, 1, 5), new Vector3(4, 2, 4));
            Assert.InRange(cell.x, 3, 7);
            Assert.InRange(cell.y, 0, 2);
            Assert.InRange(cell.z, 3, 7);
        }
    }

    [Fact]
    public void A_hallway_gets_the_prefab_its_neighbours_fit_and_none_where_nothing_fits()
    {
        Play.Scene("MapGeneration");
        // A prefab asset made in code, holding the five hallway shapes loaded by name.
        var prefabs = ScriptableObject.CreateInstance<MapPrefabs_SO>();
        prefabs.hallwayPrefabs = new[] { "Hallway_DeadEnd", "Hallway_Straight", "Hallway_Corner", "Hallway_T", "Hallway_Cross" }
            .Select(name => Resources.Load<GameObject>(name)).ToArray();
        // A 3 by 1 by 3 grid of plain cells, with the hallway put in the middle.
        var grid = new Grid3D<Cell>(new Vector3Int(3, 1, 3));
        for (int x = 0; x < 3; x++)
            for (int z = 0; z < 3; z++)
                grid[new Vector3Int(x, 0, z)] = new Cell();
        var hallway = new Cell_Hallway(new Vector3Int(1, 0, 1), grid);
        grid[new Vector3Int(1, 0, 1)] = hallway;
        // With no room or hallway beside it, no shape fits and the chosen GameObject is null.
        Assert.Null(hallway.GetPrefabandRotation(prefabs).go);

        // A room to the west and a hallway to the east give the straight piece; its forward has no
        // z, so it lies along x.
        grid[new Vector3Int(0, 0, 1)] = new Cell_Room(new Vector3Int(0, 0, 1), grid);
        grid[new Vector3Int(2, 0, 1)] = new Cell_Hallway(new Vector3Int(2, 0, 1), grid);
        var choice = hallway.GetPrefabandRotation(prefabs);
        Assert.Equal("Hallway_Straight", choice.go.name);
        Assert.Equal(0, choice.forward.z);
    }

    [Fact]
    public void Walls_on_cell_edges_map_to_the_cells_outside_the_room()
    {
        Play.Scene("MapGeneration");
        var room = Object.Instantiate(Resources.Load<GameObject>("Room_Large")).GetComponent<Room_Settings>();
        room.SetUpWalls();
        var expected = new List<Vector3Int>();
        // The expected keys ring a footprint 3 cells along x and 2 along z: x -1 and x 3 for each
        // z, z -1 and z 2 for each x, ten keys in all.
        for (int z = 0; z < 2; z++) expected.AddRange(new[] { new Vector3Int(-1, 0, z), new Vector3Int(3, 0, z) });
        for (int x = 0; x < 3; x++) expected.AddRange(new[] { new Vector3Int(x, 0, -1), new Vector3Int(x, 0, 2) });
        // Both sides are sorted by their text, so order is ignored while duplicates still count.
        Assert.Equal(expected.OrderBy(v => v.ToString()), room.wallsDictionary.Keys.OrderBy(v => v.ToString()));
    }
}
