// Stand-in for the game's wrapper of its advert SDK, which is not here: it takes the calls and shows nothing.
// No interstitial ever loads, and the rewarded video stays unavailable (ModalController.rewardAdFailedToLoad).
using UnityEngine;

namespace cyberio
{
    public class AdsController : MonoBehaviour
    {
        public static AdsController Instance;

        void Awake()
        {
            Instance = this;
        }

        public void LoadInterstitial()
        {
        }

        public void ShowInterstitial()
        {
        }

        public void ShowRewardVideo()
        {
        }
    }
}
