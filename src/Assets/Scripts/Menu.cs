/*
 * Steps the start screen through three panels. Only the accept panel shows at first; each call
 * hides the current panel and shows the next, and the last call loads GameScene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
    // Canvas Panels
    public GameObject acceptPanel;
    public GameObject controlsPanel;
    public GameObject gameplayPanel;

    // Start is called before the first frame update
    void Start()
    {
        // Sets a fixed starting state so the flow begins at the accept panel whatever the panels'
        // saved active states are.
        acceptPanel.SetActive(true);
        controlsPanel.SetActive(false);
        gameplayPanel.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void AcceptMenu()
    {
        Debug.Log("Accepted Menu");
        acceptPanel.SetActive(false);
        controlsPanel.SetActive(true);
    }

    public void ControlsMenu()
    {
        Debug.Log("Confirmed Controls Menu");
        controlsPanel.SetActive(false);
        gameplayPanel.SetActive(true);
    }

    public void PlayGame()
    {
        Debug.Log("Confirmed Play Menu");
        gameplayPanel.SetActive(false);
        SceneManager.LoadScene("GameScene");
    }
}
