using System;
using UnityEngine;

namespace cyberio
{
    /// <summary>
    /// The background music of the menus and the match. No sound plays in this world: the controller
    /// holds which music would play and whether it is on (PlayerPrefs "Music").
    /// </summary>
    public class AudioController : MonoBehaviour
    {
        public enum SoundToPlay { MENU_BACKGROUND, MATCH_BACKGROUND }

        public static AudioController Instance;

        public SoundToPlay backgroundMusic;
        public bool musicOn;

        void Awake()
        {
            Instance = this;
        }

        public void LoadBackgroundMusic(SoundToPlay sound)
        {
            backgroundMusic = sound;
            changeVolume(PlayerPrefs.GetInt("Music") == 1);
        }

        public void PlayButtonOnclick()
        {
            throw new NotImplementedException();
        }

        public void changeVolume(bool on)
        {
            musicOn = on;
        }
    }
}
