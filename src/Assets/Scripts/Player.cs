/*
 * Reads WASD moves on a 9-by-5 grid indexed x + y*9, with -1 as the start spot and 100 as the
 * finish, and glides the sprite toward the chosen tile. Each accepted key press sets moved for one
 * frame, which GameManager checks against the hit zone. It also clears movable, so no further move
 * is taken until GameManager records a hit or the player is reset. Every move spawns an effect at
 * the target and shakes the camera.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    [SerializeField]
    public bool movable; // Check if player moved to new tile already
    /// <summary>
    /// Set by a key move and cleared by SetTilePosition later in the same Update, after
    /// GameManager.CheckTimedMove has seen it.
    /// </summary>
    private bool moved;

    [SerializeField]
    private int position = -1;

    public GameManager gameManager;
    public GameObject effect;
    public Animator cameraAnimator;

    public bool locked = true;

    // Start is called before the first frame update
    void Start()
    {
        // Player Initialization
        SetTilePosition(position);
        movable = true;
        locked = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Manage Player Input  
        ManageInput();
        // Order matters: input comes first, then the timing check while moved is still set, then
        // SetTilePosition clears moved.
        if(position != 100)
            gameManager.CheckTimedMove(moved);
        SetTilePosition(position);
    }

    void ManageInput()
    {
        if (movable)
        {
            if (Input.GetKeyDown(KeyCode.W))
            {
                // Move Player Up
                if(position-9 >= 0 && gameManager.CheckValidMove(position-9))
                {
                    position -= 9;
                    moved = true;
                    movable = false;
                }
            }
            else if (Input.GetKeyDown(KeyCode.S))
            {
                if (position+9 <= 44 && gameManager.CheckValidMove(position + 9))
                {
                    position += 9;
                    moved = true;
                    movable = false;
                }
            }
            else if (Input.GetKeyDown(KeyCode.A))
            {
                // The modulo test stops a move from wrapping to the previous row: from 18, 17 % 9
                // is 8, so A is refused at column 0.
                if (position-1 >= 0 && (position - 1) % 9 != 8 && gameManager.CheckValidMove(position - 1))
                {
                    position -= 1;
                    moved = true;
                    movable = false;
                }
            }
            else if (Input.GetKeyDown(KeyCode.D))
            {
                // D is the only way on and off the grid. It moves from the start to tile 18, the
                // first tile of the middle row, and from tile 26, that row's last tile, to the
                // finish.
                if (position == -1)
                {
                    position = 18;
                    moved = true;
                    movable = false;
                }
                else if (position == 26)
                {
                    position = 100;
                    movable = false;
                    moved = true;
                }else if (position + 1 <= 44 && (position + 1) % 9 != 0)
                {
                    if (gameManager.CheckValidMove(position + 1))
                    {
                        position += 1;
                        moved = true;
                        movable = false;
                    }
                }
            }
        }
    }

    public int GetTilePosition()
    {
        return position;
    }

    void SetTilePosition(int tile)
    {
        switch (tile)
        {
            case -1:
                // At Starting Tile
                transform.position = new Vector2(-8.45f, 0.4f);
                break;
            case 100:
                // At Ending Tile
                transform.position = Vector2.MoveTowards(transform.position, new Vector2(8.5f, 0.4f), 50f*Time.deltaTime);
                if (moved)
                {
                    Instantiate(effect, new Vector2(8.5f, 0.4f), Quaternion.identity);
                    cameraAnimator.SetTrigger("shake");
                    moved = false;
                }
                break;
            default:
                int col = tile % 9;
                int row = tile / 9;
                // Tile 20 is column 2, row 2, so its target is (-3.45, 0.4): the tile's centre
                // plus a small offset, approached at 75 units per second.
                transform.position = Vector2.MoveTowards(transform.position, new Vector2((1.75f * col) - 7f + 0.05f, (row * -1.5f) + 3f + 0.4f), 75f*Time.deltaTime);
                if (moved)
                {
                    Instantiate(effect, new Vector2((1.75f * col) - 7f + 0.05f, (row * -1.5f) + 3f + 0.4f), Quaternion.identity);
                    cameraAnimator.SetTrigger("shake");
                    moved = false;
                }
                break;
        }        
    }

    public void ResetPlayer()
    {
        position = -1;
        movable = true;
        moved = false;
        locked = true;
    }
}
