/*
 * Tracks a scoop's dig cycle from its tilt. The angle between its up axis and a horizontal side
 * vector moves the state from Initialed to Upped below 35 degrees, and then to Filled above 80,
 * which reports content received. Below 70 it returns to Initialed, which reports content given.
 */
using UnityEngine;

namespace Construction
{
    public class ExcavatorScoop : ScoopControl
    {
        const float ANGLE_FOR_UPPED = 35;
        const float ANGLE_FOR_FILLED = 80;

        const float ANGLE_FOR_DOWNED = 70;

        ScoopState state;

        public ParticleSystem groundParticle;

        protected override bool CheckForReceiveContent()
        {
            // Crossing forward with world up gives a horizontal vector perpendicular to the
            // scoop's forward.
            Vector3 side = Vector3.Cross(transform.forward, new Vector3(0, 1, 0));
            float angle = Vector3.Angle(side, transform.up);

            if (state == ScoopState.Initialed && angle < ANGLE_FOR_UPPED)
            {
                state = ScoopState.Upped;
            }

            if (state == ScoopState.Upped && angle > ANGLE_FOR_FILLED)
            {
                state = ScoopState.Filled;

                return true;
            }

            return false;
        }

        protected override bool CheckForGiveContent()
        {
            Vector3 side = Vector3.Cross(transform.forward, new Vector3(0, 1, 0));
            float angle = Vector3.Angle(side, transform.up);

            // The 70 degree give threshold sits below the 80 degree fill one, so a scoop just
            // filled at 85 must tilt back past 70 before it empties.
            if (state == ScoopState.Filled && angle < ANGLE_FOR_DOWNED)
            {
                state = ScoopState.Initialed;

                return true;
            }

            return false;
        }

        protected override void OnEmpty()
        {
            groundParticle.Play();
        }
    }
}
