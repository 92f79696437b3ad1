using System;
using System.Collections;
using UnityEngine;

namespace cyberio
{
    public partial class UI : MonoBehaviour
    {
        public enum EScreen
        {
            EStart = Constants.Screen.StartScreen,
            EGame = 14
        }

        public enum UIScreens
        {
            StadiumShop = 8
        }

        IEnumerator AssetBundlePromptWrapper(int recentSaveID)
        {
            return StartConfirmedSavegameLoad(recentSaveID);
        }

        public void CheckForAndCreateScreenIfNeeded(int screenID)
        {
            if (!screens.ContainsKey(screenID))
            {
                CreateScreen(screenID);
            }
        }

        public void CreateScreen(int screenID)
        {
            throw new NotImplementedException();
        }

        public GameObject LoadScreenFromAssetBundleOrResources(ref GameObject screen, string objectName, string folder)
        {
            throw new NotImplementedException();
        }

        public void ToggleSideBarTabs(SecondSideBars? sideBar)
        {
            throw new NotImplementedException();
        }

        public void HideSelectedSubMenu()
        {
            throw new NotImplementedException();
        }

        public void ShowTabs(int tabs)
        {
            throw new NotImplementedException();
        }

        public void DrawCompTabs(int countryID, int leagueID)
        {
            throw new NotImplementedException();
        }

        void SetupNavBarDesktop()
        {
            throw new NotImplementedException();
        }
    }
}
