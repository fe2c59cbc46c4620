// The scenes the game's Loader names, as the engine's scene files would hold them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using CellType = Map_Generator.CellType;

/// <summary>
/// Program.Start calls Register before SceneManager.LoadScene, so a scene can only be loaded by one
/// of these names; MainMenu is also the scene Program.Main loads when no argument is given.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Host.Scene("MainMenu", MainMenu);
        Host.Scene("LoadingScene", LoadingScene);
        Host.Scene("MapGeneration", MapGeneration);
        Host.Scene("Sewer", Sewer.Build);
    }

    static void MainMenu()
    {
        // Program.Click looks buttons up by object name, so the command "click Play" reaches the
        // button on the object named Play.
        var play = Build.Add<Button>(Build.Object("Play", new Vector3(0, 1, 0)));
        var quit = Build.Add<Button>(Build.Object("Quit", new Vector3(0, -1, 0)));
        // Build.Add passes the name and value pairs to Host.Set, so playButton and quitButton are
        // set by field name to the two buttons just made.
        Build.Add<Main_Menu_UI>(Build.Object("Main_Menu_UI", Vector3.zero), "playButton", play, "quitButton", quit);
    }

    static void LoadingScene()
    {
        Build.Add<Loader_CallBack>(Build.Object("Loader_CallBack", Vector3.zero));
    }

    /// <summary>
    /// Unit offsets in grid cells: Front is +z, Right is +x, Up is +y. Hallway and stair rules use
    /// them as offsets to neighbouring cells, and Hallway also uses them to mark its open sides.
    /// </summary>
    static readonly Vector3Int Front = new Vector3Int(0, 0, 1), Back = new Vector3Int(0, 0, -1),
        Right = new Vector3Int(1, 0, 0), Left = new Vector3Int(-1, 0, 0), Up = new Vector3Int(0, 1, 0), Down = new Vector3Int(0, -1, 0);

    static void MapGeneration()
    {
        var prefabs = ScriptableObject.CreateInstance<MapPrefabs_SO>();
        // Room sizes are in cells: 2x1x2 and 3x1x2.
        prefabs.roomPrefabs = new[] { Room("Room_Small", new Vector3Int(2, 1, 2)), Room("Room_Large", new Vector3Int(3, 1, 2)) };
        // Hallways are open toward every side that holds a hallway, stairs or room cell, closed where the cell is empty.
        prefabs.hallwayPrefabs = new[]
        {
            Hallway("Hallway_DeadEnd", Front), Hallway("Hallway_Straight", Front, Back), Hallway("Hallway_Corner", Front, Right),
            Hallway("Hallway_T", Front, Right, Left), Hallway("Hallway_Cross", Front, Back, Right, Left)
        };
        // Stairs lead from the cell in front of them to the hallway or stairs above or below; a shaft joins stairs
        // above and below.
        prefabs.stairPrefabs = new[]
        {
            Stairs("Stairs_Up", Front, Up), Stairs("Stairs_Down", Front, Down), Stairs("Stairs_Shaft", Up, Down)
        };
        // Field names go through Host.Set: a 12x3x12 grid with 5 rooms.
        Build.Add<Map_Generator>(Build.Object("Map_Generator", Vector3.zero),
            "mapPrefabs", prefabs, "gridSize", new Vector3Int(12, 3, 12), "roomCount", 5);
    }

    /// <summary>A room of size cells, its pivot at the centre of its first cell, a wall on each outer cell edge.</summary>
    static GameObject Room(string name, Vector3Int size)
    {
        // The room sits at the origin, so each wall's world position equals its position relative
        // to the room.
        var room = Build.Object(name, Vector3.zero);
        var walls = new List<GameObject>();
        float cell = Map_Generator.cellSize;
        // Only x and z are walked, so size.y places no walls. A corner cell gets two walls. For a
        // 2x1x2 room each of the four edge tests fires twice, which gives 8 walls; for 3x1x2 there
        // are 2*2 + 2*3 = 10.
        for (int x = 0; x < size.x; x++)
            for (int z = 0; z < size.z; z++)
            {
                // Walls sit half a cell outside the cell, scaled by Map_Generator.cellSize, so
                // they lie on the cell's outer edge.
                if (x == 0) walls.Add(Build.Object("Wall", new Vector3(-0.5f, 0, z) * cell, room.transform));
                if (x == size.x - 1) walls.Add(Build.Object("Wall", new Vector3(x + 0.5f, 0, z) * cell, room.transform));
                if (z == 0) walls.Add(Build.Object("Wall", new Vector3(x, 0, -0.5f) * cell, room.transform));
                if (z == size.z - 1) walls.Add(Build.Object("Wall", new Vector3(x, 0, z + 0.5f) * cell, room.transform));
            }
        // The room is finished, with walls and settings, before Host.Prefab makes it an asset.
        Build.Add<Room_Settings>(room, "roomData", new Room_Data { type = CellType.Room, size = size }, "wallGameobjects", walls.ToArray());
        return Host.Prefab(room);
    }

    static GameObject Hallway(string name, params Vector3Int[] open)
    {
        // The same list object is given to every open side's rule.
        var connected = new List<CellType> { CellType.Hallway, CellType.Stairs, CellType.Room };
        // All four horizontal sides get a rule and Up and Down get none. For Hallway_Corner
        // (Front, Right), Front and Right accept hallway, stairs or room, while Back and Left
        // accept only None. Select is lazy, and RulePrefab's ToList runs it.
        var rules = new[] { Front, Back, Right, Left }.Select(side => new PlacementRuleDescription.Rule
        {
            offset = side,
            allowedTypes = open.Contains(side) ? connected : new List<CellType> { CellType.None }
        });
        return RulePrefab(name, rules);
    }

    static GameObject Stairs(string name, Vector3Int from, Vector3Int to)
    {
        // The from side also accepts a room, but the to side accepts only hallway or stairs. For
        // Stairs_Shaft that means a room may lie above it but not below it.
        return RulePrefab(name, new[]
        {
            new PlacementRuleDescription.Rule { offset = from, allowedTypes = new List<CellType> { CellType.Hallway, CellType.Stairs, CellType.Room } },
            new PlacementRuleDescription.Rule { offset = to, allowedTypes = new List<CellType> { CellType.Hallway, CellType.Stairs } }
        });
    }

    static GameObject RulePrefab(string name, IEnumerable<PlacementRuleDescription.Rule> rules)
    {
        var go = Build.Object(name, Vector3.zero);
        // The rules are turned into a list before Host.Set stores them in the rules field.
        Build.Add<PlacementRuleDescription>(go, "rules", rules.ToList());
        return Host.Prefab(go);
    }
}
