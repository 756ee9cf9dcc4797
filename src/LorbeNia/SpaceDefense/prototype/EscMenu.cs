/*
 * Toggles a pause menu with Escape and supplies the menu button actions. PauseGame and UnPauseGame
 * are the shared entry points, also called by WaveController. Together they set Time.timeScale,
 * enable or disable the Player's PlayerController, show or hide the cursor and set the LockMouse
 * flag on the Scripts object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LorbeNia.SpaceDefense.prototype
{
    public class EscMenu : MonoBehaviour
    {
        public GameObject pauseMenu;
        public GameObject Scripts;
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if(pauseMenu.activeSelf)
                {
                    pauseMenu.SetActive(false);
                    UnPauseGame();
                }
                else
                {
                    pauseMenu.SetActive(true);
                    PauseGame();
                }
            }
        }

        /// <summary>
        /// UnPauseGame also hides pauseMenu, so this button closes the menu as well.
        /// </summary>
        public void ResumeGame()
        {                 
            UnPauseGame();
        }

        public void BackToMainMenu()
        {          
            // timeScale is global and persists across scene loads, so it is reset here to keep the
            // main menu from staying frozen after a pause.
            Time.timeScale = 1;
            SceneManager.LoadScene("MainMenu");
        }

        public void QuitGame()
        {           
            Application.Quit();
        }

        public void PauseGame()
            {
                Time.timeScale = 0;
                GameObject.Find("Player").GetComponent<PlayerController>().enabled = false;
                Cursor.visible = true;
                Scripts.GetComponent<LockMouse>().Lock(false);
            }

             public void UnPauseGame()
            {
                Time.timeScale = 1;
                Scripts.GetComponent<LockMouse>().Lock(true);
                GameObject.Find("Player").GetComponent<PlayerController>().enabled = true;
                Cursor.visible = false;
                pauseMenu.SetActive(false);
            }
    }
}
