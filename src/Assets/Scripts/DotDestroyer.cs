/*
 * Catches dots that pass the hit marker without being hit: it destroys each one and sets a failure
 * flag that stays set until Reset clears it.
 */
using UnityEngine;

public class DotDestroyer : MonoBehaviour
{
    bool hasHit = false;

    public bool CheckFailedDot()
    {
        return hasHit;
    }

    public void Reset()
    {
        hasHit = false;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Dot"))
        {
            Debug.Log("Dot was not hit!");
            hasHit = true;
            Destroy(collision.gameObject);
        }
    }
}
