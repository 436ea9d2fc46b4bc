/*
 * Moves a camera rig for a scripted shot. StartAnimation fires the Animator trigger when an
 * Animator is present; otherwise Update orbits the rig around its starting position each frame
 * until the set number of loops is done. On the Animator path nothing in this class ends the shot,
 * so it stays playing until something outside calls OnAnimationFinish. IsPlaying is true from the
 * start until OnAnimationFinish runs, which then calls the callback stored through
 * SetFinishAnimationFunc. The callback only has to be in place before the finish, so it may be set
 * after StartAnimation.
 */
namespace Construction
{
    using UnityEngine;
    using UnityEngine.UI;
    using System;

    public class CameraHelper : MonoBehaviour
    {
        [SerializeField]
        private GameObject target = null;

        private const string StartAnimationTriggerName = "StartMission";

        private Action onFinishAnimation = null;
        private bool isPlaying = false;

        [SerializeField]
        private float distance = 10;
        [SerializeField]
        private float height = 10;
        [SerializeField]
        private float speedRadPerSec = 1f;
        [SerializeField]
        private int loopsCount = 1;

        private bool isSimpleAnimation = false;
        private float simpleAnimationAngle = 0f;
        private Vector3 centerPoint = Vector3.zero;

        public bool IsPlaying { get { return isPlaying; } }

        public void StartAnimation()
        {
            var animator = GetComponent<Animator>();

            if (animator != null)
            {
                animator.SetTrigger(StartAnimationTriggerName);
                isPlaying = true;
                // Clearing the flag keeps Update from moving the transform, which is left to the
                // Animator.
                isSimpleAnimation = false;
            }
            else
            {
                InitSimpleAnimation();
            }
        }

        public void SetFinishAnimationFunc(Action onFinishAnimation)
        {
            this.onFinishAnimation = onFinishAnimation;
        }

        public void ClearFinishAnimationFunc()
        {
            this.onFinishAnimation = null;
        }

        public void OnAnimationFinish()
        {
            isPlaying = false;

            if (onFinishAnimation != null)
                onFinishAnimation();
        }

        private void InitSimpleAnimation()
        {
            // The centre is captured once, so the orbit stays around where the rig stood when it
            // started, even as the rig itself moves away from that point.
            centerPoint = transform.position;
            isPlaying = true;
            isSimpleAnimation = true;
            simpleAnimationAngle = 0f;
        }

        private void Update()
        {
            if (isSimpleAnimation && isPlaying)
            {
                // The angle is in radians. For example, with speedRadPerSec 1 and loopsCount 1,
                // the shot ends after about 6.28 seconds, once the angle passes 2π.
                simpleAnimationAngle += Time.deltaTime * speedRadPerSec;

                Vector3 pos = Vector3.zero;
                // Sin on x and Cos on z put angle 0 at distance along +z from the centre, raised
                // by height above it.
                pos.x = centerPoint.x + Mathf.Sin(simpleAnimationAngle) * distance;
                pos.z = centerPoint.z + Mathf.Cos(simpleAnimationAngle) * distance;
                pos.y = centerPoint.y + height;

                transform.position = pos;
                // This path reads target's transform, so target must be assigned when there is no
                // Animator.
                transform.LookAt(target.transform);

                if (simpleAnimationAngle > Mathf.PI*2 * loopsCount)
                {
                    OnAnimationFinish();
                }
            }
        }
    }
}
