/*
 * Base cell of the 3D map grid, holding its grid, position, neighbour links and a cell type that
 * stays None unless a subclass constructor sets it.
 */
using UnityEngine;

public class Cell
{
    protected Grid3D<Cell> grid;


    protected Vector3Int location;
    protected Map_Generator.CellType type;

    protected Cell nextCell;
    protected Cell prevCell;
    public Cell()
    {
        type = Map_Generator.CellType.None;

    }
    public Map_Generator.CellType GetCellType()
    {
        return type;
    }


    public void SetPrevious(Cell cell)
    {
        prevCell = cell;
    }
    public void SetNext(Cell cell)
    {
        nextCell = cell;
    }

}
