/*
 * Creates a dot from one of four colour prefabs at the spawner's own position. It parents the dot
 * under the spawner and gives it the tile index and the leftward speed it will move at.
 */
using UnityEngine;

public class DotSpawner : MonoBehaviour
{
    public GameObject dotRed;
    public GameObject dotBlue;
    public GameObject dotYellow;
    public GameObject dotGreen;

    /// <summary>
    /// The id comes in as a tile id from Level.GetSequenceID, so every tile id used in a sequence
    /// has to be one of these four strings.
    /// </summary>
    public void Spawn(string id, int tile, float speed)
    {
        GameObject dot = null;
        switch (id)
        {
            case "Red":
                dot = Instantiate(dotRed, new Vector2(transform.position.x, transform.position.y), Quaternion.identity);
                break;
            case "Blue":
                dot = Instantiate(dotBlue, new Vector2(transform.position.x, transform.position.y), Quaternion.identity);
                break;
            case "Yellow":
                dot = Instantiate(dotYellow, new Vector2(transform.position.x, transform.position.y), Quaternion.identity);
                break;
            case "Green":
                dot = Instantiate(dotGreen, new Vector2(transform.position.x, transform.position.y), Quaternion.identity);
                break;
        }
        dot.GetComponent<Dot>().tile = tile;
        dot.GetComponent<Transform>().SetParent(gameObject.transform);

        dot.GetComponent<Dot>().speed = speed;
    }
}
