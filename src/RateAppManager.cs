/*
 * Drives a star-rating prompt inside a modal: Start looks up child buttons by path, wires their
 * clicks, restores the saved rating from PlayerPrefs, fills the labels through Translation and
 * draws the stars. Star clicks go through ChangeRating, which keeps the static currentRating and
 * the "App-Rating" pref in step. The submit and no-thanks buttons close the modal and set
 * "RATE_DONT_SHOW_STATUS".
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace cyberio
{
    public class RateAppManager : MonoBehaviour
    {
        public GameObject[] whiteStars;
        public GameObject[] goldStars;

        Button rateAppBtn;
        Button dontAskBtn;
        Button remindMeBtn;
        public static int currentRating = 5;

        void Start()
        {
            rateAppBtn = gameObject.transform.Find("BottomPanel/RateAppButton").GetComponent<Button>();
            rateAppBtn.onClick.AddListener(delegate { RedirectUserToRate(); });

            dontAskBtn = gameObject.transform.Find("BottomPanel/NoThanks").GetComponent<Button>();
            dontAskBtn.onClick.AddListener(delegate { DontAskAgain(); });

            remindMeBtn = gameObject.transform.Find("BottomPanel/RemindMe").GetComponent<Button>();
            // Remind-me only closes the modal and leaves the don't-show flag unset.
            remindMeBtn.onClick.AddListener(delegate { ModalController.Instance().CloseModal(); });

            for (int i = 0; i < whiteStars.Length; i++) {
                // A for loop shares one variable across iterations, so this copy gives each
                // listener its own zero-based star index; goldStars is read with the same index
                // and needs at least as many entries as whiteStars.
                int rating = i;
                whiteStars[i].GetComponent<Button>().onClick.AddListener(delegate { ChangeRating(rating); });
                goldStars[i].GetComponent<Button>().onClick.AddListener(delegate { ChangeRating(rating); });
            }

            if (!PlayerPrefs.HasKey("App-Rating")) 
            {
                PlayerPrefs.SetInt("App-Rating", currentRating);
            } 
            else 
            {
                // The pref holds the zero-based index that ChangeRating saved, and it goes back
                // through ChangeRating below, which turns it into a star count.
                currentRating = PlayerPrefs.GetInt("App-Rating");
            }

            transform.Find("TopPanel/Text").GetComponent<Text>().text = Translation.GetText("rate-app");
            transform.Find("BottomPanel/RateAppButton/Text").GetComponent<Text>().text = Translation.GetText("submit");
            transform.Find("BottomPanel/RemindMe/Text").GetComponent<Text>().text = Translation.GetText("remind-me-later");
            transform.Find("BottomPanel/NoThanks/Text").GetComponent<Text>().text = Translation.GetText("no-thanks");
            ChangeRating(currentRating);
        }

        void Update ()
        {
        
        }

        public void ChangeRating(int newRating)
        {
            // currentRating counts stars while the pref stores the index: clicking the third star
            // passes 2, sets currentRating to 3, shows gold stars 0 to 2, hides the rest and saves
            // 2.
            currentRating = newRating + 1;
            for (int i = 0; i < goldStars.Length; i++)  
            {
                if (i <= newRating) 
                {
                    goldStars[i].SetActive(true);
                } 
                else 
                {
                    goldStars[i].SetActive(false);
                }
            }
            PlayerPrefs.SetInt("App-Rating", newRating);
        }

        public void RedirectUserToRate()
        {
            if (currentRating == 0)
            {
                Helpers.ShowToast(Translation.GetText("rate-app-question"));
            }
            else 
            {
                ModalController.Instance().CloseModal();
                try
                {
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        // Only a count of 4 or more opens the store page; lower ratings just get a
                        // toast.
                        if (currentRating >= 4)
                        {
                            UnityEngine.Application.OpenURL("market://details?id=" + Application.identifier);
                        }
                        else
                        {
                            Helpers.ShowToast(Translation.GetText("taunt-thanks"));
                        }  
                    }
                    else if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        UnityEngine.Application.OpenURL("https://itunes.apple.com/app/soccer-manager-2019/id1436691803");
                    }
                } 
                catch (Exception) { }
                // Errors from opening the store page are swallowed, so the flag is set either way.
                PlayerPrefs.SetInt("RATE_DONT_SHOW_STATUS", 1);
            }
        }

        public void DontAskAgain()
        {
            ModalController.Instance().CloseModal();
            PlayerPrefs.SetInt("RATE_DONT_SHOW_STATUS", 1);
        }
    }
}
