using System;
using System.Collections.Generic;
using UnityEngine;

namespace cyberio
{
    public class Translation
    {
        public static Dictionary<string, string> translationDictionary = new Dictionary<string, string>();
        public static Dictionary<int, string> chineseBuildStadiumNames = new Dictionary<int, string>();
        public static Dictionary<short, string> chineseBuildLeagueNames = new Dictionary<short, string>();

        public static void LoadTranslationFromFile()
        {
            throw new NotImplementedException();
        }

        public static string GetSavedLanguage()
        {
            throw new NotImplementedException();
        }

        public static string GetText(string key)
        {
            throw new NotImplementedException();
        }

        public static string TemplateReplace(string text, Dictionary<string, string> values)
        {
            throw new NotImplementedException();
        }

        public static bool TranslateScreenName(GameObject pageName, int screenID)
        {
            throw new NotImplementedException();
        }

        public static void TranslateSplashScreen(GameObject screen)
        {
            throw new NotImplementedException();
        }

        public static void TranslateSplashLoadingScreen(GameObject screen)
        {
            throw new NotImplementedException();
        }

        public static void TranslateTopBar(GameObject topBar)
        {
            throw new NotImplementedException();
        }

        public static void TranslateSideBar(GameObject sideBar)
        {
            throw new NotImplementedException();
        }

        public static void TranslateClubPicker(GameObject screen)
        {
            throw new NotImplementedException();
        }

        public static void TranslateClubTransfersScreen(GameObject screen)
        {
            throw new NotImplementedException();
        }

        public static void TranslateFinancesScreen(GameObject screen)
        {
            throw new NotImplementedException();
        }

        public static void TranslateScoutScreen(GameObject screen)
        {
            throw new NotImplementedException();
        }

        public static void TranslateTacticsScreen(GameObject screen)
        {
            throw new NotImplementedException();
        }
    }
}
