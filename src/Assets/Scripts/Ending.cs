using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Ending : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        CheckForQuit();
    }

    public void QuitGame()
    {
        Debug.Log("Quit Button Pressed");
        // Application.Quit has no effect in the editor, so the log line shows the press there.
        Application.Quit();
    }

    void CheckForQuit()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            QuitGame();
    }
}
