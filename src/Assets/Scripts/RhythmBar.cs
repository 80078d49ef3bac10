/*
 * Connects the hit zone and the miss catcher to GameManager. It reports the unhit dot inside the
 * hit zone, resets both triggers together, and flashes the hit marker image in a dot's colour
 * after a successful hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RhythmBar : MonoBehaviour
{
    public DotHitMarker dotHitMarker;
    public DotDestroyer dotDestroyer;
    public Image hitMarker;

    public Color red;
    public Color blue;
    public Color yellow;
    public Color green;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Reset()
    {
        dotHitMarker.Reset();
        dotDestroyer.Reset();
    }

    public Dot CheckDotHit()
    {
        GameObject col = dotHitMarker.GetCurrentCollision();
        if(col != null)
        {
            if(col.GetComponent<Dot>().hit == false)
            {
                return col.GetComponent<Dot>();
            }
        }
        return null;
    }

    public void SuccessfulHit(Color color)
    {
        StartCoroutine(HitEffectSequence(hitMarker, color, 0.1f, 0.2f));
    }

    /// <summary>
    /// Holds the colour for delay seconds, then fades to white over duration. t grows after each
    /// yield, so with 0.1 s and 60 fps the fade takes about six frames.
    /// </summary>
    private IEnumerator HitEffectSequence(Image img, Color color, float duration, float delay)
    {
        Color originColor = Color.white;
        img.color = color;
        yield return new WaitForSeconds(delay);
        float t = 0;
        while (t < 1)
        {
            img.color = Color.Lerp(color, originColor, t);
            yield return null;
            t += Time.deltaTime / duration;
        }
        img.color = originColor;
    }
}
