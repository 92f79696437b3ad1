/*
 * Holds a particle burst in place for two seconds, then for about two more seconds pulls the live
 * particles toward a UI icon and removes those that reach it. Start picks the icon by scene path
 * from the target enum, using the bottom bar when Game.isDesktop is false and the top bar
 * otherwise. It also sizes a buffer to the system's particle maximum. LateUpdate reads the
 * particles, moves them and writes them back each frame. Once the system has no live particles it
 * destroys the object, and for a VIP burst it also swaps the club points star for the VIP badge.
 */
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    public class ParticleController : MonoBehaviour
    {
        public enum ParticleTarget
        {
            CASH,
            COINS,
            TOKEN,
            MANAGER,
            VIP
        };

        private ParticleSystem pSystem;
        /// <summary>
        /// Buffer allocated once in Start and reused by GetParticles and SetParticles on every
        /// frame.
        /// </summary>
        private ParticleSystem.Particle[] particles;

        public Transform pointToMoveTo;

        /// <summary>
        /// Seconds since the first LateUpdate; the pull starts once this reaches 2.
        /// </summary>
        private float timer;
        /// <summary>
        /// Pull progress that grows by deltaTime / 2 after the hold, so it reaches 1 about two
        /// seconds later; from then on no particle is moved.
        /// </summary>
        private float lerpT;

        public ParticleTarget target;

        // Use this for initialization
        void Start()
        {
            pSystem = GetComponent<ParticleSystem>();
            particles = new ParticleSystem.Particle[pSystem.maxParticles];

            switch (target)
            {
                case ParticleTarget.VIP:
                    if(!Game.isDesktop)
                        pointToMoveTo = GameObject.Find("OverlayCanvas/BottomBar/ClubPoints/star/VIPImage").transform;
                    else
                        pointToMoveTo = GameObject.Find("OverlayCanvas/TopBar/ClubPoints/star/VIPImage").transform;
                    break;
                case ParticleTarget.CASH:
                    if (!Game.isDesktop)
                        pointToMoveTo = GameObject.Find("OverlayCanvas/BottomBar/CurrencyBar/ClubCash/Image").transform;
                    else
                        pointToMoveTo = GameObject.Find("OverlayCanvas/TopBar/CurrencyBar/ClubCash/Image").transform;
                    break;
                case ParticleTarget.COINS:
                    if (!Game.isDesktop)
                        pointToMoveTo = GameObject.Find("OverlayCanvas/BottomBar/CurrencyBar/SMCredits/CoinImage").transform;
                    else
                        pointToMoveTo = GameObject.Find("OverlayCanvas/TopBar/CurrencyBar/SMCredits/CoinImage").transform;
                    break;
                case ParticleTarget.TOKEN:
                    if (!Game.isDesktop)
                        pointToMoveTo = GameObject.Find("OverlayCanvas/BottomBar/CurrencyBar/Clubpoints/Image").transform;
                    else
                        pointToMoveTo = GameObject.Find("OverlayCanvas/TopBar/CurrencyBar/Clubpoints/Image").transform;
                    break;
                case ParticleTarget.MANAGER:
                    // This icon lives in the reward modal rather than a bar, so the path is the
                    // same on both platforms and the modal must exist when Start runs, since Find
                    // returns null otherwise.
                    pointToMoveTo = GameObject.Find("OverlayCanvas/ModalPanel(Clone)/XpRewardModal(Clone)/BottomPanel/RewardsPanel/ManagerPointsImage").transform;
                    break;
                default:
                    if (!Game.isDesktop)
                        pointToMoveTo = GameObject.Find("OverlayCanvas/BottomBar/CurrencyBar/SMCredits/Image").transform;
                    else
                        pointToMoveTo = GameObject.Find("OverlayCanvas/TopBar/CurrencyBar/SMCredits/Image").transform;
                    break;
            }
        }

        void LateUpdate()
        {
            // Returns how many live particles were copied; only that many entries of the buffer
            // are valid this frame.
            int numParticlesAlive = pSystem.GetParticles(particles);

            float tmpDistMult = 0f;

            timer += Time.deltaTime;

            if (timer < 2f)
            { }
            else
            {
                lerpT += Time.deltaTime / 2f;

                if (lerpT < 1f)
                {
                    for (var i = 0; i < numParticlesAlive; i++)
                    {
                        // For a particle born when the system started, remaining lifetime equals
                        // startLifetime - 2 when the pull begins, so the factor starts at 1 and
                        // falls to 0 as it dies; particles born later start above 1.
                        tmpDistMult = particles[i].remainingLifetime / (particles[i].startLifetime - 2.0f);

                        // Lerps from the particle's current position, so the moves compound over
                        // frames. At lerpT 0.5 a factor of 1 gives 0.5^3 = 0.125 of the gap and a
                        // factor of 0.5 gives 0.5^1.5 ≈ 0.35, so older particles close in faster.
                        particles[i].position = Vector3.Lerp(particles[i].position, pointToMoveTo.position, Mathf.Pow(lerpT, 3f * tmpDistMult));
                        
                        // A particle within 0.05 units of the icon gets zero remaining lifetime,
                        // and the system then removes it.
                        if (Vector3.Distance(pointToMoveTo.position, particles[i].position) < 0.05f)
                        {
                            particles[i].remainingLifetime = 0f;
                        }
                    }
                    
                    // Writes back exactly the number of particles read this frame.
                    pSystem.SetParticles(particles, numParticlesAlive);
                }
            }

            if (!pSystem.IsAlive())
            {
                // Destroy takes effect at the end of the frame, so the VIP changes below still
                // run.
                Destroy(this.gameObject);

                switch (target)
                {
                    case ParticleTarget.VIP:
                        if (!Game.isDesktop)
                        {
                            GameObject.Find("OverlayCanvas/BottomBar/ClubPoints/star/Image").gameObject.SetActive(false);
                            // The progress bar image takes the colour from Helpers.HexToColour,
                            // and the badge is shown while the star image is hidden.
                            GameObject.Find("OverlayCanvas/BottomBar/ClubPoints/progbar/Image").GetComponent<Image>().color = Helpers.HexToColour("CCA500FF");
                            GameObject.Find("OverlayCanvas/BottomBar/ClubPoints/VIPBadge").gameObject.SetActive(true);
                        }
                        else
                        {
                            GameObject.Find("OverlayCanvas/TopBar/ClubPoints/star/Image").gameObject.SetActive(false);
                            GameObject.Find("OverlayCanvas/TopBar/ClubPoints/progbar/Image").GetComponent<Image>().color = Helpers.HexToColour("CCA500FF");
                            GameObject.Find("OverlayCanvas/TopBar/ClubPoints/star/VIPBadge").gameObject.SetActive(true);
                        }
                        break;
                }
            }
        }
    }
}
