/*
 * Moves a drone relative to a player Transform as a small state machine, with the FSM base class
 * calling FSMUpdate every frame and FSMFixedUpdate every physics step. ChooseState picks
 * StayNearPlayerState when the drone is farther than maxPlayerDistance and OrbitPlayerState
 * otherwise. Both states return to ChooseState: the first once back in range, the second on its
 * next physics step. The player field must be assigned before the first Update, because every
 * distance check reads it.
 */
using UnityEngine;
namespace LorbeNia.SpaceDefense.prototype
{
    public class DroneFSM : FSM
    {
        public enum FSMState
        {
            None,
            ChooseState,
            StayNearPlayerState,
            OrbitPlayerState
        }

        public Transform player; // Player Transform
        public FSMState curState; // Current State

        public float maxPlayerDistance = 1.5f;
        public float movementSpeed = 0.02f;

        protected override void Initialize()
        {
            curState = FSMState.ChooseState;
        }

        protected override void FSMUpdate()
        {
            switch (curState)
            {
                case FSMState.ChooseState: UpdateChooseState(); break;
                case FSMState.StayNearPlayerState: UpdateStayNearPlayerState(); break;
                case FSMState.OrbitPlayerState: UpdateOrbitPlayerState(); break;
            }
        }

        protected override void FSMFixedUpdate()
        {
            switch (curState)
            {
                case FSMState.ChooseState: FixedUpdateChooseState(); break;
                case FSMState.StayNearPlayerState: FixedUpdateStayNearPlayerState(); break;
                case FSMState.OrbitPlayerState: FixedUpdateOrbitPlayerState(); break;
            }
        }

        /// <summary>
        /// This only switches the state; the movement happens in the fixed-step handlers, so a
        /// choice made here is acted on at the next FixedUpdate.
        /// </summary>
        protected void UpdateChooseState()
        {
            if (Vector3.Distance(player.position, transform.position) > maxPlayerDistance)
            {
                curState = FSMState.StayNearPlayerState;

            } else
            {
                curState = FSMState.OrbitPlayerState;
            }
        }

        protected void FixedUpdateChooseState()
        {

        }

        protected void UpdateStayNearPlayerState()
        {
  
        }

        /// <summary>
        /// Each physics step moves movementSpeed along the drone's own x axis and then its own y
        /// axis, so the diagonal step is about 1.41 times movementSpeed (0.028 units with the
        /// default 0.02). When a coordinate equals the player's, it moves in the negative direction
        /// on that axis.
        /// </summary>
        protected void FixedUpdateStayNearPlayerState()
        {
            if (Vector3.Distance(player.position, transform.position) > maxPlayerDistance)
            {

                if (player.position.x > transform.position.x)
                {
                    transform.Translate(Vector3.right * movementSpeed);
                }
                else
                {
                    transform.Translate(Vector3.right * -movementSpeed);
                }

                if (player.position.y > transform.position.y)
                {
                    transform.Translate(Vector3.up * movementSpeed);
                }
                else
                {
                    transform.Translate(Vector3.up * -movementSpeed);
                }
            }
            else
            {
                curState = FSMState.ChooseState;
            }
        }

        protected void UpdateOrbitPlayerState()
        {

        }

        /// <summary>
        /// No orbit movement happens here; control goes back to ChooseState, which picks this state
        /// again for as long as the player stays within range.
        /// </summary>
        protected void FixedUpdateOrbitPlayerState()
        {
            curState = FSMState.ChooseState;
        }
    }
}
