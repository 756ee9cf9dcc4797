/*
 * Runs the wave loop: whenever no wave is spawning and no Enemy-tagged objects remain, Update
 * starts SpawnWave. For every wave after the first, SpawnWave freezes time, opens the upgrade
 * panel and clears bullets. After waveWait it spawns random enemies until their summed dangerValue
 * reaches waveStrength, then raises waveStrength for the next wave. FinishBuyingUpgrades closes
 * the panel and unpauses through EscMenu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LorbeNia.SpaceDefense.prototype
{
    public class WaveController : MonoBehaviour
    {
        public Text waveText;

        public GameObject upgradePanel;

        public GameObject[] enemies;
        public Vector3 spawnValues;
        public float spawnWait;
        public float waveWait;
        public float waveStrength = 10f;
        public float waveStrengthMultiplier = 1.2f;

        private bool firstWave = true;
        /// <summary>
        /// False while SpawnWave runs, so Update cannot start another wave before the enemies
        /// exist; it becomes true only after the last enemy of the wave has spawned.
        /// </summary>
        private bool waveActive;
        public int wave;

        private GameObject[] gameObjects;

        // Use this for initialization
        void Start()
        {
            waveActive = true;
        }

        // Update is called once per frame
        void Update()
        {
            //starte wave wenn aktuelle beendet
            if (waveActive)
            {
                //get number of gameobject with tag enemy - if 0 -> spawn wave
                if (GameObject.FindGameObjectsWithTag("Enemy").Length < 1)
                {
                    StartCoroutine(SpawnWave());
                    waveActive = false;
                }
            }
        }

        public void FinishBuyingUpgrades()
        {
            // This undoes the pause applied by SpawnWave; UnPauseGame also re-locks the mouse and
            // re-enables the player.
            Time.timeScale = 1;
            upgradePanel.SetActive(false);
            Cursor.visible = false;
            GameObject.Find("Canvas").GetComponent<EscMenu>().UnPauseGame();
        }

        IEnumerator SpawnWave()
        {
            if (!firstWave)
            {
                //allow buying of upgrades - for next wave
                Time.timeScale = 0;
                upgradePanel.SetActive(true);
                //set cursor for the upgrade screen
                Cursor.visible = true;

                GameObject.Find("Scripts").GetComponent<UpgradeScript>().RefreshUpgrades();

                GameObject.Find("Canvas").GetComponent<EscMenu>().PauseGame();
                GameObject.Find("Scripts").GetComponent<LockMouse>().Lock(false);                              

                //clear screen
                ClearScreen();
            }
            else
            {
                firstWave = false;
            }

            //wait to restart
            yield return new WaitForSeconds(waveWait);
            
            //spawnWave
            wave++;
            // The waveWait delay before this counts scaled time, so it does not advance while the
            // upgrade panel holds timeScale at 0.
            waveText.text = "Wave: " + wave;
            while (true)
            {
                int danger = 0;
                // Spawning continues while the summed danger is below waveStrength, so the last
                // enemy can overshoot. With waveStrength 10 and a dangerValue of 3, four enemies
                // spawn for a total of 12, and the next wave needs 12 (10 × 1.2).
                while (waveStrength > danger)
                {
                    GameObject enemy;
                    // Early waves draw only from the first wave entries, so wave 2 picks index 0
                    // or 1; from wave enemies.Length onward, every prefab can be picked.
                    if (wave >= enemies.Length)
                    {
                        enemy = enemies[Random.Range(0, enemies.Length)];
                    }
                    else
                    {
                       enemy = enemies[Random.Range(0, wave)];
                    }

                        Vector3 spawnPosition = new Vector3(Random.Range(-spawnValues.x, spawnValues.x), spawnValues.y, spawnValues.z);
                        Quaternion spawnRotation = Quaternion.identity;
                        Instantiate(enemy, spawnPosition, spawnRotation);

                        //add enemies
                        danger = danger + enemy.GetComponent<EnemyStats>().dangerValue;

                        yield return new WaitForSeconds(spawnWait);
                    
                }

                waveStrength = waveStrength * waveStrengthMultiplier;
                waveActive = true;
                break;
            }
            
        }

        /// <summary>
        /// Removes enemy and player bullets so none carry over into the next wave; enemies are not
        /// touched here.
        /// </summary>
        private void ClearScreen()
        {
            gameObjects = GameObject.FindGameObjectsWithTag("EnemyBullet");
            for (int i = 0; i < gameObjects.Length; i++)
            {
                Destroy(gameObjects[i]);
            }
            gameObjects = GameObject.FindGameObjectsWithTag("PlayerBullet");
            for (int i = 0; i < gameObjects.Length; i++)
            {
                Destroy(gameObjects[i]);
            }
        }
    }
}
