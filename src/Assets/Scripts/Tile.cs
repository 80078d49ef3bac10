/*
 * Asset that pairs a tile id and colour with the prefab placed on the grid.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Tile", menuName = "Game/Tile")]
public class Tile : ScriptableObject
{
    public string id;
    public Color color;
    public GameObject tile;

    public GameObject Get()
    {
        return tile;
    }
}
