using UnityEngine;

namespace LorbeNia.SpaceDefense.prototype
{
    /// <summary>
    /// Lifes of the player. Once none are left, however they were lost, the death screen shows and
    /// the ship takes no more input.
    /// </summary>
    public class Health : MonoBehaviour
    {
        public int lifes = 3;

        // Update is called once per frame
        void Update()
        {
            if (lifes <= 0)
            {
                GetComponent<PlayerController>().DeathScreen.SetActive(true);
                GetComponent<PlayerController>().enabled = false;
            }
        }
    }
}
