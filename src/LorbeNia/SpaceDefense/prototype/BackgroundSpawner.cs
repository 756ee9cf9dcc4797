/*
 * Spawns background objects without end: one coroutine picks a random prefab, places it at a
 * random x within plus or minus spawnValues.x at the fixed y and z of spawnValues, then waits
 * spawnWait seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LorbeNia.SpaceDefense.prototype
{
    public class BackgroundSpawner : MonoBehaviour
    {
        public GameObject[] spawnableObjects;
        public Vector3 spawnValues;
        public float spawnWait;          

        // Use this for initialization
        private void Start()
        {
            StartCoroutine(SpawnWave());
        }

        IEnumerator SpawnWave()
        {
            while (true)
            {
                GameObject backgroundObject = spawnableObjects[Random.Range(0, spawnableObjects.Length)];
                Vector3 spawnPosition = new Vector3(Random.Range(-spawnValues.x, spawnValues.x), spawnValues.y, spawnValues.z);
                Quaternion spawnRotation = Quaternion.identity;

                // A null slot in the array spawns nothing but still costs a full wait, so it thins
                // out the spawn rate.
                if (backgroundObject != null)
                {
                    Instantiate(backgroundObject, spawnPosition, spawnRotation);
                }
                yield return new WaitForSeconds(spawnWait);
            }
        }
    }
}
