using UnityEngine;

namespace LorbeNia.SpaceDefense.prototype
{
    /// <summary>
    /// Shows on the upgrade panel the shot upgrades the player can still get.
    /// </summary>
    public class UpgradeScript : MonoBehaviour
    {
        public GameObject coneShotUpgrade;
        public GameObject doubleShotUpgrade;
        public GameObject tripleShotUpgrade;

        public void RefreshUpgrades()
        {
            PlayerController player = GameObject.Find("Player").GetComponent<PlayerController>();
            coneShotUpgrade.SetActive(!player.coneShot);
            doubleShotUpgrade.SetActive(!player.doubleShot);
            // Triple shots only fire on top of double shots.
            tripleShotUpgrade.SetActive(player.doubleShot && !player.tripleShot);
        }
    }
}
