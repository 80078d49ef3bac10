using UnityEngine;

public class Dot : MonoBehaviour
{
    public string id;
    public int tile;

    public Color color;
    public float speed;
    public bool hit = false;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Moves left in local space at speed units per second, independent of frame rate.
        transform.Translate(Vector2.left * speed * Time.deltaTime);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("DotDestory"))
        {
            Destroy(gameObject);
        }
    }
}
