using UnityEngine;

namespace UnityStandardAssets.Vehicles.Ball
{
    /// <summary>
    /// Rolls the player ball. BallUserControl hands it the camera-relative move and the held jump
    /// button every physics step.
    /// </summary>
    public class Ball1 : MonoBehaviour
    {
        public float movePower = 10;        // how much speed a second of full input adds along the move direction
        public float jumpPower = 5;         // the upward speed a jump starts with
        public float groundRayLength = 1;   // the ground counts as touched within this distance below the centre

        private Rigidbody m_Rigidbody;

        private void Start()
        {
            m_Rigidbody = GetComponent<Rigidbody>();
        }

        public void Move(Vector3 moveDirection, bool jump)
        {
            m_Rigidbody.velocity += moveDirection * movePower * Time.deltaTime;

            // The button is held, so the upward speed is set rather than added: held over several
            // steps on the ground it still lifts the ball once.
            if (jump && Physics.Raycast(transform.position, -Vector3.up, groundRayLength))
            {
                m_Rigidbody.velocity = new Vector3(m_Rigidbody.velocity.x, jumpPower, m_Rigidbody.velocity.z);
            }
        }
    }
}
