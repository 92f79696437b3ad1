/*
 * Shows the local save slots and the server's copies side by side, and routes each button to Save.
 * init must run before drawSaveSlots, because the static newGame and loadGame flags decide each
 * row's button label, which empty slots get a button, and what SlotSelected does; both false is
 * the save mode. drawSaveSlots rebuilds the local list from a hidden row template and then asks
 * Save for the cloud metadata, and drawCloudSaveSlots rebuilds the cloud list the same way from
 * the dictionary it is given. The static instance lets disableCloudSlotButtons reach the open
 * modal without a reference.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// The save/load modal (StartUpFiles/SaveLoadModal). It is opened in one of three modes: load a
    /// save (start screen), save the running game (settings), or pick the slot of a new career
    /// (club picker, when saves already exist).
    /// </summary>
    public class SaveLoadScreen : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy; disableCloudSlotButtons reads it, so that method
        /// needs the modal to exist.
        /// </summary>
        public static SaveLoadScreen instance;

        /// <summary>
        /// Both flags keep their values between openings until init is called again; when both are
        /// true, load mode wins, since loadGame is tested first everywhere.
        /// </summary>
        static bool newGame;
        static bool loadGame;

        void Awake()
        {
            instance = this;
        }

        void OnDestroy()
        {
            // Only the registered instance clears the field, so destroying an older copy after a
            // newer one has woken does not leave instance null.
            if (instance == this)
            {
                instance = null;
            }
        }

        public static void init(bool isNewGame, bool isLoadGame)
        {
            newGame = isNewGame;
            loadGame = isLoadGame;
        }

        // While an upload runs, no other cloud copy can start.
        public static void disableCloudSlotButtons()
        {
            // GetComponentsInChildren without includeInactive skips inactive objects, so the
            // hidden templates and the cloud buttons of empty slots are left alone.
            foreach (Button button in instance.GetComponentsInChildren<Button>())
            {
                if (button.name == "CloudBtn" || button.name == "RestoreBtn")
                {
                    button.interactable = false;
                }
            }
        }

        public void drawSaveSlots()
        {
            Dictionary<int, SaveMetadata> slotToMetaData = Save.GetSaveGameSlotMetadata();

            // The number of slots the server allows, one when it has not said (as in Save).
            int numSlots = 1;
            if (PlayerPrefs.HasKey("prefserversaveslots") && PlayerPrefs.GetString("prefserversaveslots") != string.Empty)
            {
                // Convert.ToInt32 throws FormatException on text that is not a number; "3" gives
                // rows Slot0 to Slot2, and metadata for slot 3 or above gets no row.
                numSlots = Convert.ToInt32(PlayerPrefs.GetString("prefserversaveslots"));
            }

            Transform content = transform.Find("BottomPanel/ScrollView/Content");
            GameObject slotTemplate = content.Find("Slot").gameObject;
            // The template stays hidden and is cloned per row; the loop keeps it and destroys
            // every earlier clone. Destroy takes effect at the end of the frame, so removing
            // children while iterating the transform is allowed.
            slotTemplate.SetActive(false);

            foreach (Transform child in content)
            {
                if (child.gameObject != slotTemplate)
                {
                    Destroy(child.gameObject);
                }
            }

            for (int i = 0; i < numSlots; i++)
            {
                // A copy per iteration: the lambdas below capture it, while the for variable i is
                // one variable shared by all iterations and would read numSlots in every handler.
                int slot = i;
                bool used = slotToMetaData.ContainsKey(slot);

                GameObject row = Instantiate(slotTemplate, content, false);
                row.name = "Slot" + slot;
                row.transform.Find("Name").GetComponent<Text>().text = used ? slotToMetaData[slot].Name : "-";
                // An empty slot shows "-" as name and no date; dates are shown day/month/year.
                row.transform.Find("GameDate").GetComponent<Text>().text = used ? Translation.GetText("Game-Date") + ": " + slotToMetaData[slot].GameDate.ToString("dd/MM/yyyy") : string.Empty;

                Image badge = row.transform.Find("Badge").GetComponent<Image>();
                // The badge loads asynchronously through a coroutine on this component; an empty
                // slot, or a used one with no badge name, gets the bundled fallback sprite at
                // once.
                if (used && slotToMetaData[slot].ClubBadge != string.Empty)
                {
                    string filename = slotToMetaData[slot].ClubBadge;
                    StartCoroutine(Game.instance.LoadImage(Helpers.GetClubImageUrl(filename), filename, badge, Game.instance.cachedClubImages, "SM2019_club_image_cache", "https://logo-cdn.example/images/logos/clubs/"));
                }
                else
                {
                    badge.sprite = Resources.Load<Sprite>("noimagefoundclub");
                }

                // Only a used slot can be loaded; a save or a new career may take any slot and
                // replaces what is in it.
                Button slotBtn = row.transform.Find("Button").GetComponent<Button>();
                slotBtn.gameObject.SetActive(used || !loadGame);
                // Load mode takes precedence over new-game mode for the label, in the same order
                // of tests as SlotSelected.
                slotBtn.transform.Find("Text").GetComponent<Text>().text = loadGame ? Translation.GetText("Load-Game") : newGame ? Translation.GetText("select") : Translation.GetText("save");
                slotBtn.onClick.AddListener(() => { SlotSelected(slot); });

                // A used slot can be deleted, or backed up to the cloud slot of the same number.
                Button deleteBtn = row.transform.Find("DeleteBtn").GetComponent<Button>();
                deleteBtn.gameObject.SetActive(used);
                deleteBtn.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("delete");
                // Deletes the local file and rebuilds the whole list, which also requests the
                // cloud metadata again.
                deleteBtn.onClick.AddListener(() => {
                    Save.DeleteSaveGame(slot);
                    drawSaveSlots();
                });

                Button cloudBtn = row.transform.Find("CloudBtn").GetComponent<Button>();
                cloudBtn.gameObject.SetActive(used);
                // Reset on every redraw, which undoes disableCloudSlotButtons for the rows built
                // here.
                cloudBtn.interactable = true;
                cloudBtn.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("save-to-cloud");
                cloudBtn.onClick.AddListener(() => {
                    // The loading overlay is shown before the copy begins.
                    UI.GetInstance().ShowGenericLoading();
                    Save.CopySaveToCloud(slot, slot);
                });

                row.SetActive(true);
            }

            // Runs after every local redraw, including the one after a delete, so the cloud list
            // is refreshed together with the local one.
            Save.GetAndDrawCloudSaveSlotMetadata();
        }

        void SlotSelected(int slot)
        {
            ModalController.Instance().CloseAllModals();

            if (loadGame)
            {
                // The coroutine runs on UI's component rather than on this one, so it is not tied
                // to the modal that was just closed.
                UI.GetInstance().StartCoroutine(UI.GetInstance().LoadSaveGameButtonClickHandler(slot));
            }
            else if (newGame)
            {
                // The career that the club picker holds starts in this slot.
                Save.currentSlot = slot;
                UI.GetInstance().clubPickerScreen.LaunchPickClubCoroutine(ClubPickerScreen.getPickedClubID());
            }
            else
            {
                Save.currentSlot = slot;
                // Save mode: the chosen slot becomes the current one and is then written with the
                // running game.
                Save.SaveData(slot, true);
            }
        }

        // The server's copies: each can be restored into the local slot of the same number, or deleted.
        public void drawCloudSaveSlots(Dictionary<int, SaveMetadata> slotToMetaData)
        {
            // Rebuilt from scratch like the local list: the template stays hidden and earlier
            // clones are destroyed.
            Transform content = transform.Find("BottomPanel/CloudScrollView/Content");
            GameObject slotTemplate = content.Find("CloudSlot").gameObject;
            slotTemplate.SetActive(false);

            foreach (Transform child in content)
            {
                if (child.gameObject != slotTemplate)
                {
                    Destroy(child.gameObject);
                }
            }

            // Rows follow the dictionary's enumeration order and use its keys as slot numbers, so
            // keys {0, 2} give rows CloudSlot0 and CloudSlot2; an empty dictionary leaves no rows.
            foreach (KeyValuePair<int, SaveMetadata> cloudSlot in slotToMetaData)
            {
                int slot = cloudSlot.Key;

                GameObject row = Instantiate(slotTemplate, content, false);
                row.name = "CloudSlot" + slot;
                row.transform.Find("Name").GetComponent<Text>().text = cloudSlot.Value.Name;
                row.transform.Find("GameDate").GetComponent<Text>().text = Translation.GetText("Game-Date") + ": " + cloudSlot.Value.GameDate.ToString("dd/MM/yyyy");

                Button restoreBtn = row.transform.Find("RestoreBtn").GetComponent<Button>();
                restoreBtn.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("update-button");
                // Unlike the local rows, restore and delete are shown on every cloud row, since
                // each one holds a copy.
                restoreBtn.onClick.AddListener(() => { Save.GetFileFromCloud(slot, slot); });

                Button deleteBtn = row.transform.Find("DeleteBtn").GetComponent<Button>();
                deleteBtn.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("delete");
                // Only this row is removed, without a redraw; row is declared inside the loop, so
                // each handler destroys its own row.
                deleteBtn.onClick.AddListener(() => {
                    Save.DeleteFromCloud(slot);
                    Destroy(row);
                });

                row.SetActive(true);
            }
        }
    }
}
