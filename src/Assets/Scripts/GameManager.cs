/*
 * Drives play: it builds each level's grid, spawns dots in time with the music, and judges hits,
 * failures and level completion every frame while loading is false. Dots are spawned through
 * DotSpawner and judged at RhythmBar's hit zone against the player's current tile. A dot reaching
 * the miss catcher, or a move made with no dot in the zone, fails the level. Failing drops back
 * one level, while reaching the finish spot advances a level or loads the Finish scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class GameManager : MonoBehaviour
{
    // World Parent Object
    public GameObject world;

    // Player and Associated Scripts
    public Player player;
    public GameObject dotSpawner;
    public GameObject rhythmBar;
    public MusicManager musicManager;

    // Level UI
    public Text levelText;

    /// <summary>
    /// Level Variables
    /// </summary>
    private bool loading = true;
    public List<Level> levels = new List<Level>();
    public int currentLevel = 0;
    /// <summary>
    /// Tile the player stood on at the last successful hit. A new hit needs a different tile, so
    /// standing still cannot score twice.
    /// </summary>
    private int lastPlayerPosition = -1;

    public float spawnTimer = 0f;
    public float lastTime = 0f;
    private int sequencePos = 0;

    public bool endOfLevel = false;

    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("Starting level generation...");
        LoadLevel(levels[currentLevel]);
    }

    // Update is called once per frame
    void Update()
    {
        if (!loading)
        {
            RunLevel();
            CheckHit();
            CheckFailed();
            CheckLevelComplete();
        }
        CheckForQuit();
    }

    void RunLevel()
    {
        // The timer counts down by song time, not frame time, so spawns stay in step with the
        // music even when frames stutter.
        spawnTimer -= musicManager.GetTime() - lastTime;
        lastTime = musicManager.GetTime();
        // Example: with 3 sequence entries, dots spawn at about 0.47, 0.94 and 1.41 s of song
        // time. The next expiry starts a 5 s grace period, and if the finish has not been reached
        // when that runs out, the level fails.
        if (spawnTimer <= 0f && sequencePos < levels[currentLevel].GetSequenceSize())
        {
            string id = levels[currentLevel].GetSequenceID(sequencePos);
            dotSpawner.GetComponent<DotSpawner>().Spawn(id, levels[currentLevel].GetSequenceTile(sequencePos), 312f);
            spawnTimer = 0.4688f;
            player.locked = false;
            sequencePos++;
        }
        else if(spawnTimer <= 0f && sequencePos >= levels[currentLevel].GetSequenceSize() && !endOfLevel)
        {
            // End of LEvel
            spawnTimer = 5f;
            endOfLevel = true;
        }else if(spawnTimer <= 0f && endOfLevel)
        {
            endOfLevel = false;
            FailLevel();
        }
    }

    void CheckHit()
    {
        Dot dot = rhythmBar.GetComponent<RhythmBar>().CheckDotHit();
        if(dot != null)
        {
            // A hit needs an unhit dot in the zone, the player's tile id equal to the dot's id,
            // and a tile different from the last hit's. Success re-enables movement for the next
            // dot.
            if (levels[currentLevel].GetTileID(player.GetTilePosition()) == dot.id && !dot.hit && player.GetTilePosition() != lastPlayerPosition)
            {
                rhythmBar.GetComponent<RhythmBar>().SuccessfulHit(dot.color);
                dot.hit = true;
                lastPlayerPosition = player.GetTilePosition();
                player.movable = true;
                Destroy(dot.gameObject);
            }
        }
    }

    void CheckFailed()
    {
        if (rhythmBar.GetComponent<RhythmBar>().dotDestroyer.CheckFailedDot() && !loading)
        {
            FailLevel();
        }
    }

    void CheckLevelComplete()
    {
        // Position 100 is the finish spot, which Player enters by pressing D on tile 26.
        if(player.GetTilePosition() == 100 && !loading)
        {
            loading = true;
            Debug.Log("Winner Winner Chicken Dinner");
            if(currentLevel < levels.Count-1)
            {
                player.ResetPlayer();
                currentLevel++;
                LoadLevel(levels[currentLevel]);
            }
            else
            {
                SceneManager.LoadScene("Finish");
            }
        }
    }

    void FailLevel()
    {
        loading = true;
        endOfLevel = false;
        Debug.Log("Big Loser!");
        musicManager.StopLoop();
        rhythmBar.GetComponent<RhythmBar>().Reset();
        GameObject[] objects = GameObject.FindGameObjectsWithTag("Dot");
        foreach (GameObject obj in objects)
        {
            Destroy(obj);
        }
        // A failure sends the player back one level; level 0 simply reloads itself.
        if (currentLevel != 0 && loading)
        {
            player.ResetPlayer();
            currentLevel--;
            LoadLevel(levels[currentLevel]);
        }
        else if(currentLevel == 0 && loading)
        {
            player.ResetPlayer();
            LoadLevel(levels[currentLevel]);
        }
        musicManager.PlayFailSound();
    }

    void LoadLevel(Level level)
    {
        loading = true;
        levelText.text = "LEVEL " + (currentLevel + 1);
        player.ResetPlayer();
        lastPlayerPosition = -1;
        sequencePos = 0;
        // The first spawn waits this long into the song, and lastTime is zeroed below to match the
        // restarted clock.
        spawnTimer = 0.46875f;
        rhythmBar.GetComponent<RhythmBar>().Reset();
        // Stopping here lets PlayLoop start again, which resets MusicManager's clock to zero.
        musicManager.StopLoop();

        GameObject[] objects = GameObject.FindGameObjectsWithTag("Tile");
        foreach (GameObject obj in objects)
        {
            Destroy(obj);
        }
        for(int y=0;y<5;y++)
        {
            for(int x=0;x<9;x++)
            {
                if (level.tiles[x + y * 9] != null)
                {
                    // Grid index 22 is x=4, y=2 and is placed at (0, 0). The 1.75 x spacing and
                    // -1.5 y spacing match the target positions Player moves toward.
                    GameObject t = Instantiate(level.tiles[x + y * 9].Get(), new Vector2((1.75f*x) - 7f, (y * -1.5f) + 3f), Quaternion.identity);
                    t.transform.parent = world.transform;
                    t.transform.localScale = new Vector2(0.7f, 0.7f);
                    t.transform.name = "Tile" + (x + (y * 9));
                }
            }
        }
        loading = false;
        endOfLevel = false;
        lastTime = 0f;
        musicManager.PlayLoop();
    }

    public void CheckTimedMove(bool moved)
    {
        // Player calls this every frame unless it is at the finish. moved is true only in the
        // frame of a key move, so pressing a direction with no dot in the zone fails the level.
        if(moved && rhythmBar.GetComponent<RhythmBar>().CheckDotHit() == null)
        {
            FailLevel();
            Debug.Log("Moved too early...");
        }
    }

    public bool CheckValidMove(int position)
    {
        if(levels[currentLevel].GetTileID(position) != null)
        {
            return true;
        }
        Debug.Log("Attempted Invalid Move at "+position);
        return false;
    }

    void CheckForQuit()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            Application.Quit();
    }
}
