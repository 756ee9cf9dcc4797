using UnityEngine;

namespace LorbeNia.SpaceDefense.prototype
{
    /// <summary>
    /// Hull and shield of the player ship. Losing the hull costs a life and takes the ship out of
    /// play until PlayerController.Respawn brings it back.
    /// </summary>
    public class ShipStats : MonoBehaviour
    {
        public int hull = 10;
        public int maxHull = 10;
        public int shield = 6;
        public int maxShield = 6;

        /// <summary>
        /// The shield takes the damage first; what it cannot hold comes off the hull.
        /// </summary>
        public void Damage(int dmg)
        {
            if (dmg > shield)
            {
                hull -= dmg - shield;
                shield = 0;
            }
            else
            {
                shield -= dmg;
            }

            // A ship already out of play loses no second life.
            if (hull <= 0 && !GetComponent<PlayerController>().respawn)
            {
                hull = 0;
                LoseShip();
            }
        }

        private void LoseShip()
        {
            PlayerController controller = GetComponent<PlayerController>();
            controller.respawn = true;
            controller.enabled = false;
            GetComponent<SpriteRenderer>().enabled = false;
            GetComponent<CircleCollider2D>().enabled = false;

            GetComponent<Health>().lifes--;
            // With no lifes left the ship stays out and Health shows the death screen.
            if (GetComponent<Health>().lifes > 0)
            {
                StartCoroutine(controller.Respawn());
            }
        }
    }
}
