/*
 * Menu button handlers: one loads the Level001 scene and the other quits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuScript : MonoBehaviour {

    public void StartGame()
    {
        SceneManager.LoadScene("Level001");
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
