/*
 * Starts or stops every particle system and the sound of the welding machine. Callers reach it
 * through the static instance that Awake sets, so the last object to wake replaces any earlier
 * one.
 */
using UnityEngine;

namespace Construction
{
    /// <summary>
    /// The welding machine's particles and sound, switched by the welding zones.
    /// </summary>
    public class WaldingMachineControl : MonoBehaviour
    {
        public static WaldingMachineControl instance;

        [SerializeField]
        private ParticleSystem[] weldingParticles;

        [SerializeField]
        private AudioSource weldingSound;

        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// The particles and the sound are switched by separate calls, so a caller has to turn each
        /// one on and off itself.
        /// </summary>
        public void WeldingEffect(bool enable)
        {
            // An empty weldingParticles array makes this call do nothing.
            foreach (var particle in weldingParticles)
            {
                if (enable)
                {
                    particle.Play();
                }
                else
                {
                    particle.Stop();
                }
            }
        }

        public void WeldingSound(bool enable)
        {
            if (enable)
            {
                weldingSound.Play();
            }
            else
            {
                weldingSound.Stop();
            }
        }
    }
}
