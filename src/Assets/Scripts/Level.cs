/*
 * Level data asset holding a 45-slot tile grid, read row by row with nine tiles per row, and a
 * sequence of grid indices that sets the order in which dots spawn.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Level", menuName = "Game/Level")]
public class Level : ScriptableObject
{
    /// <summary>
    /// Each entry is an index into tiles, so with sequence [18, 19], GetSequenceID(0) returns the
    /// id of tiles[18].
    /// </summary>
    public List<int> sequence = new List<int>();
    public List<Tile> tiles = new List<Tile>(45);

    public string GetSequenceID(int order)
    {
        return tiles[sequence[order]].id;
    }

    public Color GetSequenceColor(int order)
    {
        return tiles[sequence[order]].color;
    }

    public int GetSequenceTile(int order)
    {
        return sequence[order];
    }

    public int GetSequenceSize()
    {
        return sequence.Count;
    }

    /// <summary>
    /// Positions -1 and 100 are the off-grid start and finish spots. An empty grid slot returns
    /// null, which GameManager treats as an invalid move.
    /// </summary>
    public string GetTileID(int position)
    {
        switch(position)
        {
            case -1:
                return "Start";
            case 100:
                return "Finish";
            default:
                return tiles[position] != null ? tiles[position].id : null;
        }
    }

    public Color GetTileColor(int position)
    {
        switch (position)
        {
            case -1:
                return Color.white;
            case 100:
                return Color.white;
            default:
                return tiles[position].color;
        }
    }
}
