/*
 * Moves an enemy in a zigzag: MovementPattern1 alternates between a sideways run to a border and a
 * short drop, and ChooseState sits between each leg. The Update handlers decide when a leg is
 * finished and switch state, while the FixedUpdate handlers do the Translate calls. The two loops
 * therefore share curState, oldY, moveLeft and the moveSideways/moveDown pair. Speed is scaled
 * once at start by the wave number, which is read from an object named WaveController.
 */
using UnityEngine;

namespace LorbeNia.SpaceDefense.prototype
{
    public class EnemyFSM : FSM
    {
        public enum FSMState
        {
            None,
            ChooseState,
            MoveDownState,
            MoveSidewaysState,
            MovementPattern1
        }

        public FSMState curState; // Current State

        /// <summary>
        /// oldY is the height where the current drop began; newY is the latest sampled height.
        /// </summary>
        private float oldY;
        private float newY;

        public float movementSpeed = 0.02f;
        public float waveSpeedMulitplier = 1.1f;

        //the enemy will move sideways
        private bool moveLeft = true;

        //for pattern 1
        public bool movementPattern1 = true;
        public float moveDownDistance = 0.5f;
        public float borderDistance = 20f;

        /// <summary>
        /// Exactly one of these is true at any time, and they toggle together so MovementPattern1
        /// alternates between the two legs.
        /// </summary>
        private bool moveSideways = true;
        private bool moveDown;

        protected override void Initialize()
        {
            //increase movementspeed with wave 
            int wave = GameObject.Find("WaveController").GetComponent<WaveController>().wave;
            // The multiplier compounds once per wave: for wave 3 with the defaults, 0.02 × 1.1³ ≈
            // 0.0266 units per physics step.
            for (int t = 0; t < wave; t++)
            {
                movementSpeed = movementSpeed * waveSpeedMulitplier;
            }

            oldY = transform.position.y;
            newY = oldY;
            curState = FSMState.ChooseState;
        }

        protected override void FSMUpdate()
        {
            switch (curState)
            {
                case FSMState.ChooseState: UpdateChooseState(); break;
                case FSMState.MoveDownState: UpdateMoveDownState(); break;
                case FSMState.MoveSidewaysState: UpdateMoveSidewaysState(); break;
                case FSMState.MovementPattern1: UpdateMovementPattern1State(); break;
            }
        }

        protected override void FSMFixedUpdate()
        {
            switch (curState)
            {
                case FSMState.ChooseState: FixedUpdateChooseState(); break;
                case FSMState.MoveDownState: FixedUpdateMoveDownState(); break;
                case FSMState.MoveSidewaysState: FixedUpdateMoveSidewaysState(); break;
                case FSMState.MovementPattern1: FixedUpdateMovementPattern1State(); break;
            }
        }

        /// <summary>
        /// When movementPattern1 is false, the enemy stays in ChooseState and never moves.
        /// </summary>
        protected void UpdateChooseState()
        {
            if (movementPattern1)
            {
                curState = FSMState.MovementPattern1;
            }
        }

        protected void FixedUpdateChooseState()
        {
            
        }

        /// <summary>
        /// The drop ends once the enemy is moveDownDistance below oldY, and oldY moves down so the
        /// next drop is measured from there. The check runs once per frame, so the drop can
        /// overshoot slightly.
        /// </summary>
        protected void UpdateMoveDownState()
        {
            newY = transform.position.y;
            float dist = oldY - newY;
            if (dist >= moveDownDistance)
            {
                oldY = newY;
                curState = FSMState.ChooseState;            
            }
        }

        protected void FixedUpdateMoveDownState()
        {
            transform.Translate(Vector3.up * -movementSpeed);
          
        }

        /// <summary>
        /// A sideways leg ends when x passes -borderDistance or +borderDistance, and moveLeft
        /// flips; with the default of 20 the enemy sweeps between x = -20 and x = 20.
        /// </summary>
        protected void UpdateMoveSidewaysState()
        {
            if (moveLeft)
            {
                if (transform.position.x <= -borderDistance)
                {
                    curState = FSMState.ChooseState;
                    moveLeft = false;
                }
            }
            else
            {
                if (transform.position.x >= borderDistance)
                {
                    curState = FSMState.ChooseState;
                    moveLeft = true;
                }
            }
        }

        protected void FixedUpdateMoveSidewaysState()
        {

            if (moveLeft)
            {
                transform.Translate(Vector3.right * -movementSpeed);
            } else
            {
                transform.Translate(Vector3.right * movementSpeed);
            }
        }


        /// <summary>
        /// Each entry hands off to the other leg: the first entry starts a sideways leg, the next
        /// one a drop, and so on.
        /// </summary>
        protected void UpdateMovementPattern1State()
        {
            if (moveSideways)
            {
                moveSideways = false;
                moveDown = true;
                curState = FSMState.MoveSidewaysState;
            } else if (moveDown)
            {
                moveSideways = true;
                moveDown = false;
                curState = FSMState.MoveDownState;
            }
        }

        protected void FixedUpdateMovementPattern1State()
        {

        }
    }
}
