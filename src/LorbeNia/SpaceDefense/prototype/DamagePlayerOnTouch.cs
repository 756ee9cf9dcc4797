/*
 * On a 2D collision with an object tagged Player, subtracts dmg from that object's Health lifes
 * and then destroys this object.
 */
using UnityEngine;

namespace LorbeNia.SpaceDefense.prototype
{
    public class DamagePlayerOnTouch : MonoBehaviour
    {
        public int dmg = 1;
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        private void OnCollisionEnter2D(Collision2D coll)
        {
            if (coll.gameObject.tag == "Player")
            {
                coll.gameObject.GetComponent<Health>().lifes -= dmg;
                Destroy(gameObject);
            }
        }
    }
}
