/*
 * Tracks which dot sits inside the hit zone. The last object to enter is kept and any exit clears
 * it, so RhythmBar reads null once the zone is empty.
 */
using UnityEngine;

public class DotHitMarker : MonoBehaviour
{
    private GameObject currentCollision;

    public GameObject GetCurrentCollision()
    {
        return currentCollision;
    }

    public void Reset()
    {
        currentCollision = null;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        currentCollision = collision.gameObject;
        Debug.Log("New Dot In Hit Marker -" + currentCollision.GetComponent<Dot>().id);
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        currentCollision = null;
    }
}
