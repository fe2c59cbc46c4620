/*
 * Picks random points in an axis-aligned box centred on position, with dimensions as its full side
 * lengths. The integer version rounds each axis of a float point.
 */
using UnityEngine;

public static class Utility_Vector
{
    public static Vector3Int RandomIntPositionInCube(Vector3 position, Vector3 dimensions)
    {
        Vector3 randomPosition = RandomFloatPositionInCube(position, dimensions);
        return new Vector3Int(Mathf.RoundToInt(randomPosition.x), Mathf.RoundToInt(randomPosition.y), Mathf.RoundToInt(randomPosition.z));
    }

    public static Vector3 RandomFloatPositionInCube(Vector3 position, Vector3 dimensions)
    {
        float random_x = Random.Range(0, dimensions.x);
        float random_y = Random.Range(0, dimensions.y);
        float random_z = Random.Range(0, dimensions.z);
        // Subtracting half the size gives the box's minimum corner. Example: position 0 and size 4
        // give values from -2 to 2 on that axis.
        return new Vector3(position.x - dimensions.x/2, position.y - dimensions.y / 2, position.z - dimensions.z / 2) +
            new Vector3(random_x, random_y, random_z);
    }

}
