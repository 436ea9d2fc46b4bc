/*
 * Overrides ScoopControl's receive and give checks by measuring the scoop's tilt. The tilt is the
 * angle between transform.up and the horizontal vector perpendicular to transform.right, minus 90.
 * It must exceed 35 degrees to receive and fall below -30 to give.
 */
using UnityEngine;

namespace Construction
{
    public class FrontalLoaderScoop: ScoopControl{
        private const float ANGLE_FOR_RECEIVE = 35;
        private const float ANGLE_FOR_GIVE = -30f;

        protected override bool CheckForReceiveContent()
        {
            var rotated = Vector3.Cross(transform.right, new Vector3(0, 1, 0));

            var angle = Vector3.Angle(rotated, transform.up) - 90;

            return angle > ANGLE_FOR_RECEIVE;
        }

        protected override bool CheckForGiveContent()
        {
            var rotated = Vector3.Cross(transform.right, new Vector3(0, 1, 0));
            
            var angle = Vector3.Angle(rotated, transform.up) - 90;

            return angle < ANGLE_FOR_GIVE;
        }


    }
}
