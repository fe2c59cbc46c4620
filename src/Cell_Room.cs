/*
 * Room cell that sets its type to Room and carries room data and an exit flag, which stays false
 * until SetExit.
 */
using UnityEngine;

public class Cell_Room : Cell
{

    public Room_Data data;
    bool Exit;
    public Cell_Room(Vector3Int location, Grid3D<Cell> grid)
    {
        type = Map_Generator.CellType.Room;
        this.location = location;
        this.grid = grid;

    }

    public bool isExit()
    {
        return Exit;
    }

    public void SetExit()
    {
        Exit = true;
    }
    
}
