using UnityEngine;

namespace cyberio
{
    public class FreeBonusScreen : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Needs a direct child named "particle" with a ParticleSystem component attached.
        /// </summary>
        public void PlaySparklesBurst()
        {
            transform.Find("particle").GetComponent<ParticleSystem>().Play();
        }

    }
}
