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
        public int buttonClickSounds;

        void Awake()
        {
            Instance = this;
        }

        public void LoadBackgroundMusic(SoundToPlay sound)
        {
            backgroundMusic = sound;
            changeVolume(PlayerPrefs.GetInt("Music") == 1);
        }

        // The button click sound, when sound effects are on (SFX 0); no sound plays in this world.
        public void PlayButtonOnclick()
        {
            if (PlayerPrefs.GetInt("SFX") == 0)
            {
                buttonClickSounds++;
            }
        }

        public void changeVolume(bool on)
        {
            musicOn = on;
        }
    }
}
