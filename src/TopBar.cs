using System;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// The in-game top bar's club header: the TeamName text and the ClubLogo/ClubLogo-Img crest
    /// (the same objects Game.TakeOverClub writes after a move).
    /// </summary>
    public class TopBar : MonoBehaviour
    {
        // Called when the bar is made again (after loading or an account switch).
        public void Init()
        {
            ShowManagedClub();
        }

        public void ShowManagedClub()
        {
            ShowClub(Game.GetCurrentUserClubID());
        }

        public void ShowUnmanagedClub(short clubID)
        {
            ShowClub(clubID);
        }

        void ShowClub(short clubID)
        {
            transform.Find("TeamName").GetComponent<Text>().text = Club.GetName(clubID);

            // Run by Game, which stays active: the shop hides the bar on mobile (UI.ScreenSpecifics).
            string logoName = Game.instance.g_ClubData[clubID].LogoFilename;
            Game.instance.StartCoroutine(Game.instance.LoadImage(Helpers.GetClubImageUrl(logoName), logoName, transform.Find("ClubLogo/ClubLogo-Img").GetComponent<Image>(), Game.instance.cachedClubImages, "SM2019_club_image_cache", "https://logo-cdn.example/images/logos/clubs/"));
        }
    }
}
