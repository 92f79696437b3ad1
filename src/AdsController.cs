using System;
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
            throw new NotImplementedException();
        }

        public void ShowInterstitial()
        {
            throw new NotImplementedException();
        }

        public void ShowRewardVideo()
        {
            throw new NotImplementedException();
        }
    }
}
