/*
 * Stores one value per cell of an x by y by z box, starting as T's default. The indexer does no
 * bounds check, so callers test InBounds first; an out-of-range location throws.
 */
using UnityEngine;

/// <summary>
/// A fixed-size 3D array indexed by Vector3Int.
/// </summary>
public class Grid3D<T>
{
    private T[,,] data;

    public Vector3Int Size { get; private set; }

    public Grid3D(Vector3Int size)
    {
        Size = size;
        data = new T[size.x, size.y, size.z];
    }

    public bool InBounds(Vector3Int location)
    {
        return location.x >= 0 && location.x < Size.x
            && location.y >= 0 && location.y < Size.y
            && location.z >= 0 && location.z < Size.z;
    }

    public T this[Vector3Int location]
    {
        get { return data[location.x, location.y, location.z]; }
        set { data[location.x, location.y, location.z] = value; }
    }
}
