using System;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    public class Settings
    {
        public static void ToggleMusic(GameObject music)
        {
            throw new NotImplementedException();
        }

        public static void ToggleSFX(GameObject sfx)
        {
            throw new NotImplementedException();
        }

        public static void ToggleShadows(GameObject shadows)
        {
            throw new NotImplementedException();
        }

        public static void FacebookConnectToggle(Button facebookButton)
        {
            throw new NotImplementedException();
        }
    }
}
