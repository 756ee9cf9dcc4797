/*
 * Runs the player ship. Each frame it reads movement from mouse deltas or keyboard axes, refreshes
 * the HUD from its Health and ShipStats components, handles held-fire shooting on a shootTimer
 * interval, and shows shield strength through the Shield sprite's alpha. FixedUpdate applies the
 * movement as Rigidbody2D velocity and keeps the ship inside the camera view and within x = ±21.
 * Shots come from briefly enabling the BulletSourceScript on nozzle objects with a pattern from
 * the child PatternLibrary. Hits from enemy bullets and enemies go to ShipStats.Damage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LorbeNia.SpaceDefense.prototype
{
    public class PlayerController : MonoBehaviour
    {
        public GameObject projectilePrefab;
        /// <summary>
        /// Computed in Update and applied to the Rigidbody2D in FixedUpdate.
        /// </summary>
        private Vector2 movement;
        private Rigidbody2D rbody2d;

        public int score;
        public float cash;

        public Text scoreText;
        public Text cashText;

        public Text lifesText;
        public Text hullText;
        public Text shieldText;
        public float speed = 30f;
        public float maxSpeed = 10f;

        public GameObject DeathScreen;

        private float inputX;
        private float inputY;

        public bool controlWMouse = true;
        
        public float shootTimer = 0.25f;

        /// <summary>
        /// dauerfeuer is true while Fire1 stays held after the first shot; shootAt is the Time.time
        /// from which the next held shot may fire.
        /// </summary>
        private bool dauerfeuer;
        private float shootAt;

        /// <summary>
        /// Both Start and SetPlayerToDefaultPosition place the ship here.
        /// </summary>
        private Vector3 respawnLocation = new Vector3(0f, -7f, 0f);

        public bool coneShot;
        public bool doubleShot;
        public bool tripleShot;

        /// <summary>
        /// While this is true, Shoot fires nothing; Respawn sets it back to false.
        /// </summary>
        public bool respawn;

        public GameObject shield;


        /// <summary>
        /// These hold the mouse axis values from the previous frame, used to tell whether the mouse
        /// moved.
        /// </summary>
        private float lastMouseX;
        private float lastMouseY;

        public GameObject SNozzle;
        public GameObject DNozzleL;
        public GameObject DNozzleR;

        public GameObject Shield;

        // Use this for initialization
        void Start()
        {
            SetTimer();
            lastMouseX = Input.GetAxis("Mouse X");
            lastMouseY = Input.GetAxis("Mouse Y");

            transform.position = respawnLocation;
        }

        private void SetTimer()
        {
            shootAt = Time.time + shootTimer;
        }

        void Awake()
        {
            Cursor.visible = false;
            rbody2d = GetComponent<Rigidbody2D>();
        }

        // Update is called once per frame
        void Update()
        {
            // Mouse input is used only when the axis value differs from last frame's. An unchanged
            // value, including 0 from a still mouse, falls back to the keyboard axis, and so does
            // a mouse moving at a perfectly steady rate.
            if (Input.GetAxis("Mouse X") != lastMouseX)
            {
                inputX = Input.GetAxis("Mouse X"); //use mouse input
                lastMouseX = inputX;
            } else
            {
                inputX = Input.GetAxis("Horizontal"); //use keyboard input

            }

            if (Input.GetAxis("Mouse Y") != lastMouseY)
            {
                inputY = Input.GetAxis("Mouse Y");
                lastMouseY = inputY;
            }
            else
            {
                inputY = Input.GetAxis("Vertical"); //use keyboard input

            }



             //health stats



            scoreText.text = "Score: " + score;
            // The #.00 format drops the leading zero, so 0.5 shows as .50 and 0 shows as .00.
            cashText.text = string.Format("Cash: {0:#.00}$", cash);

            lifesText.text = "Lifes: " + GetComponent<Health>().lifes;
            hullText.text = "Hull: " + GetComponent<ShipStats>().hull;
            shieldText.text = "Shield: " + GetComponent<ShipStats>().shield;

            // Mouse deltas and keyboard axes share the same speed factor, so mouse-driven speed
            // depends on how far the mouse moved this frame.
            movement = new Vector2(inputX * speed, inputY * speed);

            bool fire = Input.GetButton("Fire1");

            //set shoot break 
            if(!dauerfeuer)
            {
                shootAt = 0;
            }

            //shoot in intervall shootTimer
             if (fire && dauerfeuer == false)
             {
                 StartCoroutine(Shoot());
                dauerfeuer = true;
                SetTimer();
             }
            else if (fire && dauerfeuer && Time.time >= shootAt)
            {
                StartCoroutine(Shoot());
                SetTimer();
            }

            // Releasing Fire1 disables every nozzle at once, even if a Shoot coroutine is still in
            // its 0.05 s window, and resets the held-fire state.
            if (Input.GetButtonUp("Fire1"))
            {
                ShootAus();
                dauerfeuer = false;
                fire = false;
                shootAt = 0;
            }

            HandleShield();


        }

        void FixedUpdate()
        {
            // The position is clamped in viewport space, where 0 and 1 are the screen edges, and
            // then converted back to world space.
            Vector3 newscreenpos = Camera.main.WorldToViewportPoint(transform.position);

            //set 0 1 ranking
            newscreenpos.x = Mathf.Clamp01(newscreenpos.x);
            newscreenpos.y = Mathf.Clamp01(newscreenpos.y);

            Vector3 velocity = rbody2d.velocity;
            //if out of bounds do not clam current velocity

            if (newscreenpos.x == 0 || newscreenpos.x == 1)
            {
                velocity.x = 0;
            }

            if (newscreenpos.y == 0 || newscreenpos.y == 1)
            {
                velocity.y = 0;
            }

            transform.position = Camera.main.ViewportToWorldPoint(newscreenpos);
            // The new velocity acts during the physics step, so the ship can pass the edge before
            // the next FixedUpdate clamps it back.
            rbody2d.velocity = movement;
      
                     

            // This is an extra horizontal limit in world units: beyond ±21 the ship is put back at
            // ±20.3, independent of the camera width.
            if (transform.position.x < -21f)
            {
                transform.position = new Vector3(-20.3f, transform.position.y, transform.position.z);
            } else if (transform.position.x > 21f)
            {
                transform.position = new Vector3(20.3f, transform.position.y, transform.position.z);
            }


            
        }

        private void OnTriggerEnter2D(Collider2D otherCollider)
        {
            // Only BulletScript objects tagged EnemyBullet hurt the ship, and a bullet whose
            // Damage is 0 or less still deals 1. Bullets with any other tag are ignored.
            BulletScript otherBullet = otherCollider.GetComponent<BulletScript>();

            if (otherBullet != null)
            {
                if (otherBullet.tag == "EnemyBullet")
                {
                    if (otherBullet.GetComponent<BulletScript>() != null && otherBullet.GetComponent<BulletScript>().Damage > 0)
                    {
                        GetComponent<ShipStats>().Damage(otherBullet.GetComponent<BulletScript>().Damage);
                    }
                    else
                    {
                        GetComponent<ShipStats>().Damage(1);
                    }

                    // The ship flashes red for 0.05 s and the bullet object is destroyed.
                    StartCoroutine(FlashRed());
                    Destroy(otherBullet.gameObject);
                }
            }
            //if player crashes into an enemy -> lose the whole hull
            else if (otherCollider.tag == "Enemy")
            {
                // Deals the hull and the shield together, as the shield takes damage first.
                GetComponent<ShipStats>().Damage(GetComponent<ShipStats>().hull + GetComponent<ShipStats>().shield);
            }
        }

        /// <summary>
        /// Each call fires one burst: it picks a pattern from the upgrade flags, enables the chosen
        /// nozzles for 0.05 s, then disables them. coneShot wins over the other flags. tripleShot
        /// only takes effect with doubleShot also set, because with doubleShot false the
        /// single-shot branch runs. xmlFile index 0 is used with no upgrade, 1 with coneShot, 2 for
        /// both side nozzles, and 3 for the centre nozzle in triple mode.
        /// </summary>
        IEnumerator Shoot()
        {
            if (!respawn)
            {
                if (!coneShot && !doubleShot)
                {
                    //aktivate pattern 1st of def
                    SNozzle.GetComponent<BulletSourceScript>().xmlFile = transform.Find("PatternLibrary").GetComponent<PatternLibrary>().xmlFile[0];               
                    SNozzle.GetComponent<BulletSourceScript>().enabled = true;

                    yield return new WaitForSeconds(0.05f); //needs to put object spawning as close as possible with player spaceships shooting animation
                    SNozzle.GetComponent<BulletSourceScript>().enabled = false;
                }
                else if (coneShot)
                {
                //aktivate pattern 3rd of def
                SNozzle.GetComponent<BulletSourceScript>().xmlFile = transform.Find("PatternLibrary").GetComponent<PatternLibrary>().xmlFile[1];
                SNozzle.GetComponent<BulletSourceScript>().enabled = true;

                yield return new WaitForSeconds(0.05f); //needs to put object spawning as close as possible with player spaceships shooting animation
                SNozzle.GetComponent<BulletSourceScript>().enabled = false;
                }
                else if (doubleShot && !tripleShot)
                {
                //aktivate pattern 2st of def
                DNozzleL.GetComponent<BulletSourceScript>().xmlFile = transform.Find("PatternLibrary").GetComponent<PatternLibrary>().xmlFile[2];
                DNozzleR.GetComponent<BulletSourceScript>().xmlFile = transform.Find("PatternLibrary").GetComponent<PatternLibrary>().xmlFile[2];
                DNozzleL.GetComponent<BulletSourceScript>().enabled = true;
                DNozzleR.GetComponent<BulletSourceScript>().enabled = true;

                yield return new WaitForSeconds(0.05f); //needs to put object spawning as close as possible with player spaceships shooting animation
                DNozzleL.GetComponent<BulletSourceScript>().enabled = false;
                DNozzleR.GetComponent<BulletSourceScript>().enabled = false;

            }
                else if (tripleShot)
                {
                //aktivate pattern 4th of def
                SNozzle.GetComponent<BulletSourceScript>().xmlFile = transform.Find("PatternLibrary").GetComponent<PatternLibrary>().xmlFile[3];
                DNozzleL.GetComponent<BulletSourceScript>().xmlFile = transform.Find("PatternLibrary").GetComponent<PatternLibrary>().xmlFile[2];
                DNozzleR.GetComponent<BulletSourceScript>().xmlFile = transform.Find("PatternLibrary").GetComponent<PatternLibrary>().xmlFile[2];
                SNozzle.GetComponent<BulletSourceScript>().enabled = true;
                DNozzleL.GetComponent<BulletSourceScript>().enabled = true;
                DNozzleR.GetComponent<BulletSourceScript>().enabled = true;

                yield return new WaitForSeconds(0.05f); //needs to put object spawning as close as possible with player spaceships shooting animation
                SNozzle.GetComponent<BulletSourceScript>().enabled = false;
                DNozzleL.GetComponent<BulletSourceScript>().enabled = false;
                DNozzleR.GetComponent<BulletSourceScript>().enabled = false;

            }
            }

            yield return null;
        }

        IEnumerator FlashRed()
        {
            // This tints the first SpriteRenderer on this object or its children and restores it
            // to white, not to any earlier colour.
            SpriteRenderer sprite = this.GetComponentInChildren<SpriteRenderer>();
            sprite.color = Color.red;
            yield return new WaitForSeconds(0.05f);
            sprite.color = Color.white;
            yield return null;
        }

        private void ShootAus()
        {
            SNozzle.GetComponent<BulletSourceScript>().enabled = false;
            DNozzleL.GetComponent<BulletSourceScript>().enabled = false;
            DNozzleR.GetComponent<BulletSourceScript>().enabled = false;      
        }

        /// <summary>
        /// After one second of scaled time, this re-enables this controller, the sprite and the
        /// collider, refills hull and shield to their maximums, clears respawn and moves the ship
        /// to respawnLocation.
        /// </summary>
        public IEnumerator Respawn()
        {
            //manche dinge mtm countdown bis die reinkommen
            yield return new WaitForSeconds(1);

            //BEgin respawn
            GetComponent<PlayerController>().enabled = true;
            GetComponent<SpriteRenderer>().enabled = true;


            GetComponent<CircleCollider2D>().enabled = true;
            GetComponent<ShipStats>().hull = GetComponent<ShipStats>().maxHull;
            GetComponent<ShipStats>().shield = GetComponent<ShipStats>().maxShield;
            respawn = false;

            SetPlayerToDefaultPosition();

            yield return null;
        }

        public void SetPlayerToDefaultPosition()
        {
            transform.position = respawnLocation;
        }

        /// <summary>
        /// The shield is shown in thirds of maxShield: full opacity at maxShield, alpha 170 from
        /// two thirds, 85 from one third, and invisible below that or when maxShield is 0 or less.
        /// With maxShield 6 the thresholds are 6, 4 and 2. With maxShield exactly 1, the two-thirds
        /// band is also drawn fully opaque.
        /// </summary>
        private void HandleShield()
        {
            if (GetComponent<ShipStats>().maxShield > 0)
            {
                float unit = GetComponent<ShipStats>().maxShield / 3f;

                if (GetComponent<ShipStats>().shield >= unit * 3f)
                {
                    Shield.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 255);
                }
                else if (GetComponent<ShipStats>().shield >= unit * 2f && GetComponent<ShipStats>().shield < unit * 3f)
                {
                    Shield.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 170);

                    if (GetComponent<ShipStats>().maxShield == 1)
                    {
                        Shield.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 255);
                    }
                }
                else if (GetComponent<ShipStats>().shield >= unit && GetComponent<ShipStats>().shield < unit * 2f)
                {
                    Shield.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 85);
                }
                else
                {
                    Shield.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 0);
                }
            }
            else
            {
                Shield.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 0);
            }
        }
    }
}
