using System;
using UnityEngine;

namespace cyberio
{
    public class AudioController : MonoBehaviour
    {
        public enum SoundToPlay { MENU_BACKGROUND, MATCH_BACKGROUND }

        public static AudioController Instance;

        void Awake()
        {
            Instance = this;
        }

        public void LoadBackgroundMusic(SoundToPlay sound)
        {
            throw new NotImplementedException();
        }

        public void PlayButtonOnclick()
        {
            throw new NotImplementedException();
        }

        public void changeVolume(bool on)
        {
            throw new NotImplementedException();
        }
    }
}
