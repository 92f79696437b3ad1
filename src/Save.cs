/*
 * Saves the managed game to local storage through ES2 paths, restores it, and keeps local save
 * slots in step with copies on a game server. SaveGame runs as a coroutine: it writes metadata,
 * then SaveInBackgroundThread writes the game and the version data into tags of one temporary
 * file, and SaveSuccess renames that file over the slot's file. A save that fails deletes the
 * temporary file and never reaches the rename, so the slot keeps its earlier contents. The static
 * flags saveInProgress and saveQueued, with the queued slot and animation choice, keep saves one
 * at a time. LoadData reads the metadata, the game and the version data back, and fillMissingData
 * then rebuilds state that is not stored. Most failure paths fill errorMethod, errorMessage and
 * errorStackTrace, which SendErrorToDatabase posts later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

using SimpleJSON;
using System.Security.AccessControl;
using UnityEngine.Analytics;
using CielaSpike;

namespace cyberio
{
    public class Save : MonoBehaviour
    {
        /// <summary>
        /// Written first into the version tag, and on load the number read back is passed to
        /// VersionController to choose how the rest of that tag is read.
        /// </summary>
        public static int saveVersion = 5;
        /// <summary>
        /// Copied into each save's metadata and set back from it when LoadData opens a slot.
        /// </summary>
        public static string buildVersion;

        /// <summary>
        /// Name of the data file the game was built from; stored as DataFileName in the metadata
        /// and restored from it on load.
        /// </summary>
        public static string saveDataPack;
        /// <summary>
        /// -1 until a slot has been loaded. LoadData uses it to tell a first load from a load made
        /// during play, and InitiateCloudSave both saves to and uploads from this slot.
        /// </summary>
        public static int currentSlot = -1;

        private static int slotToSaveIn = 0;
        /// <summary>
        /// Kept for the duration of the running save so that SaveSuccess knows whether to show the
        /// completion toast.
        /// </summary>
        private static bool showSaveAnimation = false;
        /// <summary>
        /// Final slot file name that SaveSuccess renames the temporary file to.
        /// </summary>
        private static string saveFileName = string.Empty;
        /// <summary>
        /// Real time at which the running save began; SaveGame compares against it to detect a flag
        /// left set for more than 5 seconds.
        /// </summary>
        private static float saveStartTime = 0f;

        /// <summary>
        /// True from the start of a save until SaveSuccess renames the file or a general exception
        /// clears it. While it is true, new requests are queued instead of started.
        /// </summary>
        public static bool saveInProgress = false;
        /// <summary>
        /// Only one pending request is held. A third request made during a save overwrites
        /// queuedSlot and queuedAnimation, so the latest request is the one that runs.
        /// </summary>
        private static bool saveQueued = false;
        private static int queuedSlot = 0;
        private static bool queuedAnimation = false;

        // error logging
        private static string errorMethod = string.Empty;
        /// <summary>
        /// Type name and message of the last recorded error. SendErrorToDatabase checks this text
        /// before posting it.
        /// </summary>
        private static string errorMessage = string.Empty;
        private static string errorStackTrace = string.Empty;

        // load/save tracking
        private static int tryCount = 0;
        /// <summary>
        /// Cloud status for each local slot number that has readable metadata. CheckSaveCloudStatus
        /// replaces the whole dictionary, and GetFileFromCloud marks a downloaded slot as up to
        /// date.
        /// </summary>
        public static Dictionary<int, SaveCloudStatus> SaveStatus = new Dictionary<int, SaveCloudStatus>();
        public static bool LoadGameFailure = false;



        // Public Functions
        //-------------------------------------------------------------------------------------------------------
        public static void AttemptToSave()
        {
            AttemptToSave(false);
        }

        public static void AttemptToSave(bool showResult)
        {
            Helpers.NotImplemented();
        }

        public static void GetSaveGameData()
        {
            Helpers.NotImplemented();
        }

        /// <summary>
        /// StartCoroutine runs SaveGame right away up to its first yield. That yield comes after
        /// the rename, or after queuing, so a save that is not queued has finished when this call
        /// returns. It needs the Game instance to be an active MonoBehaviour.
        /// </summary>
        public static void SaveData(int slotNumber, bool showAnimation = true)
        {
            Game.instance.StartCoroutine(SaveGame(slotNumber, showAnimation));
        }

        #region Save Management

        /// <summary>
        /// Saves the current game into a slot in one step. Metadata and game data go to a temporary
        /// file, and the slot file is replaced only when SaveInBackgroundThread and SaveSuccess
        /// both succeed. A request made while another save is running is queued and returns at
        /// once.
        /// </summary>
        public static System.Collections.IEnumerator SaveGame(int slotNumber, bool showAnimation = true)
        {
            Save.tryCount = 0;

            // realtimeSinceStartup keeps counting while the game is paused. For example, a save
            // started at 100.0 and a new request at 106.2 gives 6.2 > 5, so the old flag is
            // dropped and this save goes ahead.
            if (saveInProgress && (Time.realtimeSinceStartup - saveStartTime) > 5)
            {
                // sometimes a save error can prevent the save in progress being set to false
                // this clears that error
                saveInProgress = false;
            }

            // The queued request is started later by SaveSuccess, after the running save's rename,
            // and not from here.
            if (saveInProgress)
            {
                saveQueued = true;
                queuedSlot = slotNumber;
                queuedAnimation = showAnimation;

                yield return null;
                yield break;
            }
            else
            {
                saveInProgress = true;
                saveStartTime = Time.realtimeSinceStartup;
            }

            if (saveVersion != 5)
            {
                saveVersion = 5;
            }

            // The metadata holds what the slot lists show (club, badge, dates, league position,
            // balance), so LoadMetaData can read it without loading the whole game.
            short currentUserClubId = Game.GetCurrentUserClubID();
            int currUser = Game.instance.g_currUser;
            SaveMetadata metaData = new SaveMetadata();
            metaData.BuildVersion = buildVersion;
            metaData.clubId = currentUserClubId;
            // A club with no logo file gets an empty badge name rather than null.
            metaData.ClubBadge = (Game.instance.g_ClubData[currentUserClubId].LogoFilename != null) ? Game.instance.g_ClubData[currentUserClubId].LogoFilename : string.Empty;
            metaData.DataFileName = saveDataPack;
            metaData.GameDate = Game.instance.CurrentDate;
            metaData.SaveDate = DateTime.Now;
            metaData.LeaguePosition = Club.GetLeaguePosition(currentUserClubId);
            metaData.Name = Club.GetName(currentUserClubId);
            // The cast drops any fractional part of the balance.
            metaData.Balance = (int)Game.instance.ManagedClub[currUser].Balance;

            // The slot file is "SM2019_save_N" by default and "SM2018_save_N" when
            // Constants.CYBERIO is false. The identifier check below runs last, so it overrides
            // both; for example, customer ID 42 and slot 1 give "SM2019_save_42_1".
            string path = "SM2019_save_" + slotNumber;
            if (!Constants.CYBERIO)
            {
                path = "SM2018_save_" + slotNumber;
            }

            // Empty string when the preference has never been set, which would leave an empty gap
            // between the two underscores in the name.
            string customerID = PlayerPrefs.GetString("prefservercid");

            if (Application.identifier.Contains("com.jallevik.sm2018"))
            {
                path = "SM2019_save_" + customerID + "_" + slotNumber;
            }

            // Saving Code
            slotToSaveIn = slotNumber;
            showSaveAnimation = showAnimation;
            saveFileName = path;

            // The same choice decides whether SaveSuccess shows the completion toast.
            if (showSaveAnimation)
            {
                Helpers.ShowSaveToast();
            }

            // The transfer state is stored on Game before serialising, so it is written both with
            // the game tag and in the version data.
            Game.instance.transferInstance = Transfers.GetInstance();

            try
            {
                // Every part of the save goes into tags of the single temporary file
                // "SM2019_save_TEMP". The metadata tag is written first, and SaveSuccess checks
                // that it exists before renaming.
                string saveData = "SM2019_save_TEMP?tag=metadata".Replace("&#34;", string.Empty);

                // save meta data
                ES2.Save(metaData, saveData);

                // This runs on the same thread within the current coroutine step, so the whole
                // write has ended before the result is tested.
                if (SaveInBackgroundThread())
                {
                    SaveSuccess();
                }
                else
                {
                    Helpers.ShowSaveToastFailed();
                }
			}
		    catch (System.IO.IOException e)
		    {
				  // A full disk is recognised by its message text. It sets only the out-of-memory
				  // flag and records no error details.
				  if (e.Message.IndexOf("Disk full") != -1)
				  {
                      Game.isOutOfMemoryError = true;
				  }
				  else
				  {
					  Game.saveError = true;
					  errorMessage = e.GetType().ToString() + " - " + e.Message;
					  errorStackTrace = e.StackTrace;
					  errorMethod = "Save::SaveGame()";
				  }
		    }
            catch (Exception e)
            {
                // The flag is cleared here so the next request is not queued behind a save that
                // has failed. The temporary file is then deleted so no partial save is renamed
                // later.
                saveInProgress = false;

                Game.saveError = true;
                errorMessage = e.GetType().ToString() + " - " + e.Message;
                errorStackTrace = e.StackTrace;
                errorMethod = "Save::SaveGame()";

                Helpers.ShowSaveToastFailed();

                ES2.Delete("SM2019_save_TEMP");
            }

            // Ends the coroutine after one frame; no work follows the yield.
            yield return null;
        }

        /// <summary>
        /// Writes the game tag and then the version tag into the temporary file, and returns true
        /// only if both writes finish. On an out-of-memory exception it only sets the flag. Any
        /// other exception records the error, clears saveInProgress, shows the failure toast and
        /// deletes the temporary file. In every failure case it returns false.
        /// </summary>
        private static bool SaveInBackgroundThread()
        {
            bool result = false;

            try
            {
                ES2.Save(Game.instance, "SM2019_save_TEMP?tag=game");
                SaveVersionData(Game.instance, "SM2019_save_TEMP?tag=version");
                result = true;
            }
            catch (OutOfMemoryException)
            {
                Game.isOutOfMemoryError = true;
            }
            catch (Exception exception)
            {
                saveInProgress = false;

                Game.saveError = true;
                errorMessage = exception.GetType().ToString() + " - ClubID = " + Game.GetCurrentUserClubID() + " - " + exception.Message;
                errorStackTrace = exception.StackTrace;
                errorMethod = "Save::SaveInBackgroundThread()";

                Helpers.ShowSaveToastFailed();

                ES2.Delete("SM2019_save_TEMP");

                result = false;
            }

            return result;
        }

        /// <summary>
        /// The save's version, then what VersionController reads back for it, in the same order.
        /// </summary>
        private static void SaveVersionData(Game data, string path)
        {
            // The values are written in a fixed order, and the reader gets no names, only
            // positions. Any new value must be added at the same position on both the writing and
            // the reading side.
            ES2Writer writer = ES2Writer.Create(path);
            writer.Write(saveVersion);
            writer.Write(data.g_ManagersOfTheMonth);
            writer.Write(data.g_TeamOfTheMonth);
            writer.Write(data.g_youthPlayersOfTheMonth);
            writer.Write(data.g_playersOfTheMonth);
            writer.Write(data.g_Scouts);
            writer.Write(data.ChosenCountries);
            writer.Write(data.transferInstance);
            writer.Write(data.g_coachReports);
            writer.Write(data.jobApplicationManager);
            writer.Write(data.g_LeagueFinances);
            writer.Write(data.g_LeagueFinanceSchedule);
            writer.Write(data.BalanceSheetTime);
            // True when no fixture follows.
            writer.Write(data.g_matchday_nextfix == null);
            // The fixture is written only when there is one, so the reader must take the flag
            // first to know whether a fixture value follows.
            if (data.g_matchday_nextfix != null)
            {
                writer.Write(data.g_matchday_nextfix);
            }
            writer.Write(data.tutorial);
            writer.Write(Tutorial.currentStage);
            writer.Write(Tutorial.waitForScreen);
            writer.Write(Tutorial.screenIDForNextStage);
            writer.Save();
        }

        /// <summary>
        /// Completes a save only when the metadata tag is present in the temporary file. If it is
        /// missing, the failure is recorded and saveInProgress stays true until a later SaveGame
        /// call clears it after 5 seconds.
        /// </summary>
        private static void SaveSuccess()
        {
            string metaDataTemp = "SM2019_save_TEMP?tag=metadata";

            if (ES2.Exists(metaDataTemp))
            {
                if (ES2.Exists(saveFileName))
                {
                    // Removing the old slot file first leaves the name free for the rename, so the
                    // slot is replaced in one step with the new file.
                    ES2.Delete(saveFileName);
                }

                ES2.Rename("SM2019_save_TEMP", saveFileName);

                // This must be cleared before the queued save starts; otherwise that SaveGame
                // would see the flag still set and queue itself again.
                saveInProgress = false;

                if (saveQueued)
                {
                    saveQueued = false;
                    // Starts a new coroutine with the remembered values. For example, a request
                    // for slot 2 with no animation, made during this save, runs now.
                    SaveData(queuedSlot, queuedAnimation);
                }

                saveQueued = false;

                if (showSaveAnimation)
                {
                    Helpers.ShowSaveToastDone();
                }
            }
            else
            {
                Helpers.ShowSaveToastFailed();

                Game.saveError = true;
                errorMessage = " No Meta data found after Save - ClubID = " + Game.GetCurrentUserClubID().ToString();
                errorStackTrace = string.Empty;
                errorMethod = "Save::SaveSuccess()";
            }
        }

        // Cloud Saving
        //-------------------------------------------------------------------------------------------------------
        public static void GetFileFromCloud(int cloudSlotNum, int localSlotNum)
        {
            // With the identifier check, the customer ID comes before the slot number in the
            // remote name. Without it, the slot comes first and the path segment differs. For
            // example, customer 42 and cloud slot 0 give "SM2019_save_42_0" in the first form and
            // "SM2019_save_0_42" in the second.
            string customerID = PlayerPrefs.GetString("prefservercid");
            string downloadURL = AjaxRequest.GAME_SERVER_URL + "sm18saves/SM2019_save_" + cloudSlotNum + "_" + customerID;
            if (Application.identifier.Contains("com.jallevik.sm2018"))
            {
                downloadURL = AjaxRequest.GAME_SERVER_URL + "cloud-saves/SM2019_save_" + customerID + "_" + cloudSlotNum;
            }

            // Off WebGL, the loop spins until the request completes, so this method returns only
            // once the download has been handled. WebGL passes the work to the upload component
            // instead.
            if (Application.platform != RuntimePlatform.WebGLPlayer)
            {
                WWW www = new WWW(downloadURL);

                while (!www.isDone) { }

                byte[] wwwbytearray = www.bytes;

                // Follows the local naming used by LoadMetaData and LoadData, so the loaders find
                // the downloaded file.
                string localSaveFileName = "SM2019_save_" + localSlotNum;

                if (Application.identifier.Contains("com.jallevik.sm2018"))
                {
                    localSaveFileName = "SM2019_save_" + customerID + "_" + localSlotNum;
                }

                // Overwrites the local slot with the downloaded bytes as they are. A failed
                // download leaves the local slot untouched.
                if (www.error != null)
                {
                    return;
                }

                // The downloaded bytes replace the whole local slot file without being parsed.
                ES2.SaveRaw(wwwbytearray, localSaveFileName);

                // Only slots that already have an entry are marked; a slot that had no local save
                // gets no status here.
                if (SaveStatus.ContainsKey(localSlotNum))
                {
                    SaveStatus[localSlotNum] = SaveCloudStatus.UpToDate;
                }

                // Redraws whichever save lists are open so the new slot contents appear.
                if (SaveLoadScreen.instance != null)
                {
                    SaveLoadScreen.instance.drawSaveSlots();
                }

                if (UI.screens[(int)UI.EScreen.EStart].activeSelf == true)
                {
                    UI.GetInstance().DrawStartScreen();
                }
            }
            else
            {
                Game.instance.upload.DownloadForWeb(cloudSlotNum);
            }
        }

        /// <summary>
        /// Reads metadata for slots 0 up to the count held in the "prefserversaveslots" preference,
        /// with 1 as the default. Slots without a file, or whose metadata cannot be read, are left
        /// out, because LoadMetaData returns null for them.
        /// </summary>
        public static Dictionary<int, SaveMetadata> GetSaveGameSlotMetadata()
        {
            Dictionary<int, SaveMetadata> slotToMetaData = new Dictionary<int, SaveMetadata>();

            try
            {
                int savesSlots = 1;

                if (PlayerPrefs.HasKey("prefserversaveslots") == true && PlayerPrefs.GetString("prefserversaveslots") != string.Empty)
                {
                    // For example, "3" checks slots 0, 1 and 2. Text that is not a number throws
                    // here; the catch records the error and an empty dictionary is returned.
                    savesSlots = Convert.ToInt32(PlayerPrefs.GetString("prefserversaveslots"));
                }

                for (int i = 0; i < savesSlots; i++)
                {
                    SaveMetadata metaData = LoadMetaData(i);

                    if (metaData != null)
                    {
                        slotToMetaData.Add(i, metaData);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Save::GetSaveGameSlotMetadata() - exception " + e.Message);

                Game.saveError = true;
                errorMessage = e.GetType().ToString() + " - " + e.Message;
                errorStackTrace = e.StackTrace;
                errorMethod = "Save::GetSaveGameSlotMetadata()";
            }

            return slotToMetaData;
        }

        /// <summary>
        /// Asks the server for cloud slot metadata. The answer arrives later in
        /// CheckSaveCloudStatus.
        /// </summary>
        public static void GetSaveCloudStatus()
        {
            AjaxRequest ajax = new AjaxRequest();
            Dictionary<string, string> post = new Dictionary<string, string>();
            post.Add("action", "getcloudmeta");
            post.Add("custid", PlayerPrefs.GetString("prefservercid"));
            ajax.Post(post, new AjaxRequestWWWCallback(CheckSaveCloudStatus));
        }

        /// <summary>
        /// Rebuilds SaveStatus for every local slot with readable metadata: up to date, out of date
        /// or offline. It then asks the UI to show the result.
        /// </summary>
        private static void CheckSaveCloudStatus(WWW response)
        {
            bool error = response.error != null;
            Dictionary<int, SaveMetadata> slotToMetaData = GetSaveGameSlotMetadata();

            // A new dictionary is used so that slots deleted locally since the last check drop
            // out.
            SaveStatus = new Dictionary<int, SaveCloudStatus>();

            if (!error)
            {
                JSONNode result = JSON.Parse(response.text);
                JSONNode slotDataList = result["Slots"];
                var numSlots = slotDataList.Count;
                string serverCustomerId = PlayerPrefs.GetString("prefservercid");

                for (int i = 0; i < numSlots; i++)
                {
                    // For each cloud slot, every local slot is compared against that slot's date.
                    // With more than one cloud slot, later cloud slots overwrite earlier statuses.
                    // Comparisons ignore which slot numbers match.
                    DateTime serverDate = DateTime.Parse(slotDataList[i]["SaveDate"].Value);

                    foreach (int slotNumber in slotToMetaData.Keys)
                    {
                        DateTime cloudSaveDate = default(DateTime).FromEpochSeconds(PlayerPrefs.GetInt("Slot_" + serverCustomerId + "_" + slotNumber));
                        DateTime localSaveDate = slotToMetaData[slotNumber].SaveDate;

                        if (localSaveDate >= serverDate)
                        {
                            SaveStatus[slotNumber] = SaveCloudStatus.UpToDate;
                        }
                        else if (localSaveDate < serverDate)
                        {
                            SaveStatus[slotNumber] = SaveCloudStatus.OutOfDate;
                        }
                    }
                }

                // The load button is shown whenever the server reports at least one slot, even if
                // no local save exists.
                if (numSlots > 0)
                {
                    UI.GetInstance().ShowLoadGameButton();
                }
            }
            else
            {
                // Without an answer, every local slot is marked offline.
                foreach (int slotNumber in slotToMetaData.Keys)
                {
                    SaveStatus.Add(slotNumber, SaveCloudStatus.Offline);
                }
            }

            UI.GetInstance().UpdateSaveStatus();
        }

        /// <summary>
        /// Shows the loading overlay after posting the request; the callback or the download path
        /// hides it again.
        /// </summary>
        public static void CheckForAutoDownload()
        {
            AjaxRequest ajax = new AjaxRequest();
            Dictionary<string, string> post = new Dictionary<string, string>();
            post.Add("action", "getcloudmeta");
            post.Add("custid", PlayerPrefs.GetString("prefservercid"));
            ajax.Post(post, new AjaxRequestWWWCallback(CheckForAutoDownloadCallback));

            UI.GetInstance().ShowGenericLoading();
        }

        /// <summary>
        /// Downloads only for a player with no readable local save.
        /// </summary>
        public static void CheckForAutoDownloadCallback(WWW response)
        {
            bool error = response.error != null;
            Dictionary<int, SaveMetadata> slotToMetaData = GetSaveGameSlotMetadata();
            int numLocalSaveGames = slotToMetaData.Count;

            // On a network error the loading overlay shown by CheckForAutoDownload is hidden.
            if (!error)
            {
                JSONNode result = JSON.Parse(response.text);
                JSONNode slotDataList = result["Slots"];
                var numSlots = slotDataList.Count;
                string serverCustomerID = PlayerPrefs.GetString("prefservercid");

                // For example, no local saves and two cloud slots lead to a download of cloud slot
                // 0. One local save and any number of cloud slots leads only to hiding the
                // overlay.
                if (numLocalSaveGames == 0 && numSlots > 0)
                {
                    AutoDownloadSaveFromCloud();
                }
                else
                {
                    UI.GetInstance().HideGenericLoading();
                }
            }
            else
            {
                UI.GetInstance().HideGenericLoading();
            }
        }

        /// <summary>
        /// Copies cloud slot 0 into local slot 0, then hides the overlay and redraws the start
        /// screen so the new slot appears.
        /// </summary>
        private static void AutoDownloadSaveFromCloud()
        {
            GetFileFromCloud(0, 0);
            UI.GetInstance().HideGenericLoading();
            UI.GetInstance().DrawStartScreen();
        }

        /// <summary>
        /// Closes every modal, downloads cloud slot 0 into local slot 0, then loads that slot. Off
        /// WebGL the download has finished before the load starts, because GetFileFromCloud waits
        /// for it.
        /// </summary>
        public static void DownloadUpdatedCloudSaveAndLoad()
        {
            ModalController.Instance().CloseAllModals();
            UI.GetInstance().ShowGenericLoading();

            int localSlotNumber = 0;
            GetFileFromCloud(0, localSlotNumber);
            UI.GetInstance().StartCoroutine(UI.GetInstance().LoadSaveGameButtonClickHandler(0));
        }

        /// <summary>
        /// Counts the slot files that exist among the display slots. For example, with "3" in the
        /// preference and files for slots 0 and 2, the result is 2. It does not say which slots are
        /// filled.
        /// </summary>
        public static int GetNumSaveSlots()
        {
            int numSlots = 0;
            int numDisplaySlots = 1;

            if (PlayerPrefs.HasKey("prefserversaveslots") == true && PlayerPrefs.GetString("prefserversaveslots") != string.Empty)
            {
                numDisplaySlots = Convert.ToInt32(PlayerPrefs.GetString("prefserversaveslots"));
            }

            string customerID = PlayerPrefs.GetString("prefservercid");

            for (int i = 0; i < numDisplaySlots; i++)
            {
                string saveFilename = "SM2019_save_" + i;
                if (Application.identifier.Contains("com.jallevik.sm2018"))
                {
                    saveFilename = "SM2019_save_" + customerID + "_" + i;
                }
                if (ES2.Exists(saveFilename))
                {
                    numSlots++;
                }
            }

            return numSlots;
        }

        public static void GetAndDrawCloudSaveSlotMetadata()
        {
            AjaxRequest ajax = new AjaxRequest();
            Dictionary<string, string> post = new Dictionary<string, string>();
            post.Add("action", "getcloudmeta");
            post.Add("custid", PlayerPrefs.GetString("prefservercid"));
            ajax.Post(post, new AjaxRequestWWWCallback(CloudMetaDataCallback));
        }

        /// <summary>
        /// Builds metadata from the server's list, keyed by each entry's SlotNum. Two entries with
        /// the same SlotNum would make Dictionary.Add throw. Only club, dates, name and badge are
        /// filled, and the slots are drawn only while the save/load modal is open.
        /// </summary>
        private static void CloudMetaDataCallback(WWW response)
        {
            bool error = response.error != null;

            if (!error)
            {
                JSONNode result = JSON.Parse(response.text);
                JSONNode slotDataList = result["Slots"];
                var numSlots = slotDataList.Count;

                Dictionary<int, SaveMetadata> slotToMetaData = new Dictionary<int, SaveMetadata>();

                for (int i = 0; i < numSlots; i++)
                {
                    SaveMetadata metaData = new SaveMetadata();
                    int slotNum = slotDataList[i]["SlotNum"].AsInt;
                    short clubId = (short)slotDataList[i]["ClubID"].AsInt;
                    string saveDate = slotDataList[i]["SaveDate"].Value;
                    string gameDate = slotDataList[i]["GameDate"].Value;
                    string clubName = slotDataList[i]["ClubName"].Value;
                    string clubLogoFilename = slotDataList[i]["LogoFilename"].Value;

                    metaData.clubId = clubId;
                    metaData.GameDate = DateTime.Parse(gameDate);
                    metaData.SaveDate = DateTime.Parse(saveDate);
                    metaData.Name = clubName;
                    metaData.ClubBadge = clubLogoFilename;

                    slotToMetaData.Add(slotNum, metaData);
                }

                if (ModalController.Instance().IsSaveLoadModalActive())
                {
                    SaveLoadScreen.instance.drawCloudSaveSlots(slotToMetaData);
                }
            }
        }


        public static bool isSaveSlotsEmpty()
        {
            int numSlots = Save.GetNumSaveSlots();

            return numSlots == 0;
        }

        /// <summary>
        /// The cloud slot buttons are disabled before anything else. An upload starts only when the
        /// local slot file exists.
        /// </summary>
        public static void CopySaveToCloud(int LocalSlotNumber, int cloudSlotNumber)
        {
            if(SaveLoadScreen.instance != null)
            {
                SaveLoadScreen.disableCloudSlotButtons();
            }

            string customerID = PlayerPrefs.GetString("prefservercid");

            string localSaveFileName = "SM2019_save_" + LocalSlotNumber;
            if (Application.identifier.Contains("com.jallevik.sm2018"))
            {
                localSaveFileName = "SM2019_save_" + customerID + "_" + LocalSlotNumber;
            }

            if (ES2.Exists(localSaveFileName))
            {
                Game.instance.upload.StartUpload(localSaveFileName, cloudSlotNumber, LocalSlotNumber);
            }
        }

        public static void LoadFromCloud(int cloudSlotNumber, int localSlotNumber)
        {
            Helpers.NotImplemented();
        }

        /// <summary>
        /// The remote name always uses the customer-ID form, whatever the application identifier.
        /// The server's answer is ignored.
        /// </summary>
        public static void DeleteFromCloud(int slotNumber)
        {
            AjaxRequest ajax = new AjaxRequest();
            string customerID = PlayerPrefs.GetString("prefservercid");
            Dictionary<string, string> post = new Dictionary<string, string>();
            post.Add("action", "deleteCloudSlot");
            post.Add("custid", PlayerPrefs.GetString("prefservercid"));
            post.Add("slotnum", slotNumber.ToString());
            string saveFilename = "SM2019_save_" + customerID + "_" + slotNumber;

            post.Add("filename", saveFilename);
            ajax.Post(post, new AjaxRequestWWWCallback(DeleteFromCloudCallback));
        }

        private static void DeleteFromCloudCallback(WWW response) { }

        /// <summary>
        /// Deleting a slot with no file does nothing. The start screen is redrawn only when it is
        /// the current screen, so its slot list reflects the deletion.
        /// </summary>
        public static void DeleteSaveGame(int slotNumber)
        {
            try
            {
                string customerID = PlayerPrefs.GetString("prefservercid");
                string saveFilename = "SM2019_save_" + slotNumber;

                if (Application.identifier.Contains("com.jallevik.sm2018"))
                {
                    saveFilename = "SM2019_save_" + customerID + "_" + slotNumber;
                }
                if (ES2.Exists(saveFilename))
                {
                    ES2.Delete(saveFilename);

                    if (UI.GetInstance().g_currentscreen == (int)UI.EScreen.EStart)
                    {
                        UI.GetInstance().DrawStartScreen();
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Save::DeleteSaveGame() - failed to delete from slot " + slotNumber + " - " + e.Message);

                Game.saveError = true;
                errorMessage = e.GetType().ToString() + " - " + e.Message;
                errorStackTrace = e.StackTrace;
                errorMethod = "Save::DeleteSaveGame()";
            }
        }
        #endregion Save Management


        #region Loading and Saving Games
        /// <summary>
        /// Returns null both when the slot has no file and when reading the metadata throws.
        /// Callers cannot tell the two cases apart, and they treat both as an empty slot.
        /// </summary>
        public static SaveMetadata LoadMetaData(int slotNumber)
        {

            string customerID = PlayerPrefs.GetString("prefservercid");
            string path = "SM2019_save_" + slotNumber;
            Game.LogConsole("### LoadMetaData - customerID = " + customerID);

            if (Application.identifier.Contains("com.jallevik.sm2018"))
            {
                path = "SM2019_save_" + customerID + "_" + slotNumber;
            }

            SaveMetadata result = null;

            try
            {
                if (ES2.Exists(path))
                {
                    result = ES2.Load<SaveMetadata>(path + "?tag=metadata");
                }
            }
            catch (Exception) { }

            return result;
        }

        /// <summary>
        /// Coroutine that switches threads through Ninja. The application identifier is read on the
        /// Unity main thread, and the existence check runs on the background thread. From the
        /// metadata read onward, the work runs on the main thread, which the Unity calls need. A
        /// slot with no file ends the coroutine without changing any state.
        /// </summary>
        public static IEnumerator LoadData(int slotNumber, string customerID)
        {
            string saveFilename = "SM2019_save_" + slotNumber;

            yield return Ninja.JumpToUnity;
            if (Application.identifier.Contains("com.jallevik.sm2018"))
            {
                saveFilename = "SM2019_save_" + customerID + "_" + slotNumber;
            }
            yield return Ninja.JumpBack;


            if (ES2.Exists(saveFilename))
            {
                Constants.isGameLoading = true;
                yield return Ninja.JumpToUnity;
                GameObject gameContainer = GameObject.Find("GameContainer").gameObject;

                // The metadata is read first, so buildVersion and saveDataPack are set before the
                // game data is read.
                SaveMetadata metaData = ES2.Load<SaveMetadata>(saveFilename + "?tag=metadata");
                buildVersion = metaData.BuildVersion;
                saveDataPack = metaData.DataFileName;

                // The loading bar rises in steps from 0 to 0.9. Each short wait gives the loading
                // screen a frame to redraw.
                UI.SetLoadingScreenStatus(Translation.GetText("loading-save-game"), 0.0f);
                yield return new WaitForSeconds(0.05f);
                ES2.Load<Game>(saveFilename + "?tag=game");
                UI.SetLoadingScreenStatus(Translation.GetText("loading-save-game"), 0.05f);
                yield return new WaitForSeconds(0.05f);
                ES2.Load<Game>(saveFilename + "?tag=game");
                UI.SetLoadingScreenStatus(Translation.GetText("downloading-game-data"), 0.1f);
                yield return new WaitForSeconds(0.05f);
                ES2.Load<Game>(saveFilename + "?tag=game");
                UI.SetLoadingScreenStatus(Translation.GetText("loading-images"), 0.2f);
                yield return new WaitForSeconds(0.05f);
                ES2.Load<Game>(saveFilename + "?tag=game");
                UI.SetLoadingScreenStatus(Translation.GetText("loading-league"), 0.3f);
                yield return new WaitForSeconds(0.05f);
                ES2.Load<Game>(saveFilename + "?tag=game");
                UI.SetLoadingScreenStatus(Translation.GetText("loading-schedule-data"), 0.4f);
                yield return new WaitForSeconds(0.05f);
                ES2.Load<Game>(saveFilename + "?tag=game");
                UI.SetLoadingScreenStatus(Translation.GetText("loading-fixture-data"), 0.5f);
                yield return new WaitForSeconds(0.05f);
                ES2.Load<Game>(saveFilename + "?tag=game");
                UI.SetLoadingScreenStatus(Translation.GetText("loading-squad-data"), 0.6f);
                yield return new WaitForSeconds(0.05f);
                ES2.Load<Game>(saveFilename + "?tag=game");
                UI.SetLoadingScreenStatus(Translation.GetText("loading-transfer-data"), 0.7f);
                yield return new WaitForSeconds(0.05f);
                ES2.Load<Game>(saveFilename + "?tag=game");
                UI.SetLoadingScreenStatus(Translation.GetText("loading-transfer-data"), 0.8f);
                yield return new WaitForSeconds(0.05f);
                ES2.Load<Game>(saveFilename + "?tag=game");
                // Then what the save's version holds (the tutorial's stage among it).
                if (ES2.Exists(saveFilename + "?tag=version"))
                {
                    ES2Reader reader = ES2Reader.Create(saveFilename + "?tag=version");
                    // The first int read is the saveVersion written by SaveVersionData. The reader
                    // is then positioned at the first value after it, for VersionController to
                    // continue. A save without a version tag skips this step.
                    new VersionController(Game.instance, reader).LoadDataForVersion(reader.Read<int>());
                }
                UI.SetLoadingScreenStatus(Translation.GetText("loading-please-wait"), 0.9f);
                yield return new WaitForSeconds(0.05f);
                yield return new WaitForEndOfFrame();

                // GameStart runs before fillMissingData, which builds on the loaded Game.instance.
                Game.instance.GameStart();

                // Computed before currentSlot is overwritten. -1 means nothing has been loaded
                // yet, so this is a load from outside a game.
                bool loadingInGame = currentSlot != -1;

                currentSlot = slotNumber;
                fillMissingData(loadingInGame);
                // The grass setting is kept per slot; for example, slot 2 reads "GrassCutType2".
                Stadium.yourGrassCut = PlayerPrefs.GetInt("GrassCutType" + currentSlot);
                ManagerTraits.fillLevelManagerTraits();
                Messages.RefreshMessageContent();


                Game.CheckManagedClubPlayers();
                Game.CheckManagedRetiredPlayers();

                // The same two values in two dictionaries: strings for the first tracking call,
                // and objects for the analytics calls.
                Dictionary<string, string> extraData = new Dictionary<string, string>{
                    {"ClubName", Club.GetName(Game.GetCurrentUserClubID())},
                    {"LeagueName", LeagueData.GetName(Club.GetLeagueDataId(Game.GetCurrentUserClubID()))},
                };

                Dictionary<string, object> extraDataObject = new Dictionary<string, object>{
                    {"ClubName", Club.GetName(Game.GetCurrentUserClubID())},
                    {"LeagueName", LeagueData.GetName(Club.GetLeagueDataId(Game.GetCurrentUserClubID()))},
                };

                AppsFlyerPluginWrapper.TrackRichEvent("LoadGame", extraData);
                Analytics.CustomEvent("LoadGame", extraDataObject);
                FacebookManager.CustomEvent("LoadGame", extraDataObject);

                yield return Ninja.JumpBack;

                // Reset only on the path where the file existed. Until this point, the rest of the
                // game sees a load in progress.
                Constants.isGameLoading = false;
            }

            yield break;
        }
        /// <summary>
        /// Swaps in a Game built elsewhere. The static instance is cleared, the old component is
        /// destroyed, newInstance is assigned, and a fresh component is added. It returns false on
        /// any exception, for example a NullReferenceException when no object named GameContainer
        /// exists; Constants.isGameLoading then stays true.
        /// </summary>
        public static bool LoadDataForWeb(Game newInstance, int slotNumber)
        {
            try
            {
                Constants.isGameLoading = true;
                GameObject gameContainer = GameObject.Find("GameContainer").gameObject;
                Game.instance = null;
                Destroy(gameContainer.GetComponent<Game>());
                Game.instance = newInstance;
                gameContainer.AddComponent<Game>();

                currentSlot = slotNumber;
                Constants.isGameLoading = false;
            }
            catch (Exception e)
            {
                Debug.LogError("Failed to load byte array - " + e.Message);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Rebuilds state that a loaded save does not carry. Transfers are reset, then pointed at
        /// the saved transfer state and initialised for the current date and the user's country.
        /// Unplayed cup games are removed before the cup and continental schedules are refreshed.
        /// </summary>
        public static void fillMissingData(bool loadingInGame)
        {
            Game.LogConsole("Entering fillMissingData");
            Game instance = Game.instance;

            Transfers.ResetTransferData();
            Transfers.instance = instance.transferInstance;
            Transfers.initialise(instance.CurrentDate, Club.GetCountryDataID(Game.GetCurrentUserClubID()), true);

            instance.LoadStadiumsFromNamePack();
            instance.LoadImageCache();

            instance.g_season.Schedule.RemoveUnplayedCupGames();
            Cup.RefreshScheduleAfterGameLoad();
            ContinentalComp.RefreshScheduleAfterGameLoad();

            FormationData.MakeGridPos();

            instance.PopulateManagerDataAfterLoad();
            instance.LeaguePlayoffHealthCheck();



            // During play the top and bottom bars and the game screens already exist, so they are
            // reactivated and reinitialised for the newly loaded game.
            if (loadingInGame == true)
            {

                UI.GetInstance().topBar.SetActive(true);
                UI.GetInstance().topBar.GetComponent<TopBar>().Init();
                UI.GetInstance().bottomBar.SetActive(true);
                UI.GetInstance().CheckForAndCreateScreenIfNeeded((int)UI.EScreen.EGame);
                UI.GetInstance().tacticsScreen.InitTacticsScreen();
            }
        }

        /// <summary>
        /// Returns the slot with the latest SaveDate, or -1 when there is none. A later date
        /// replaces the current choice only if strictly greater, so on a tie the slot met first in
        /// iteration wins. For example, if slot 2 was saved after slot 0, the result is 2.
        /// </summary>
        public static int GetMostRecentSaveID(Dictionary<int, SaveMetadata> saves = null)
        {
            if (saves == null)
            {
                saves = GetSaveGameSlotMetadata();
            }

            int saveId = -1;

            if (saves.Count > 0)
            {
                saveId = saves.First().Key;

                foreach (var save in saves.Keys)
                {
                    if (saves[saveId].SaveDate < saves[save].SaveDate)
                    {
                        saveId = save;
                    }
                }
            }

            return saveId;
        }

        /// <summary>
        /// Uses the same scan as GetMostRecentSaveID but returns that slot's DataFileName. The
        /// result is null when no slot has readable metadata.
        /// </summary>
        public static string getMostRecentSavesDataPackFilename()
        {
            Dictionary<int, SaveMetadata> saves = GetSaveGameSlotMetadata();

            string filename = null;

            if (saves.Count > 0)
            {
                int saveId = saves.First().Key;

                filename = saves.First().Value.DataFileName;

                foreach (var save in saves.Keys)
                {
                    if (saves[saveId].SaveDate < saves[save].SaveDate)
                    {
                        saveId = save;
                        filename = saves[save].DataFileName;
                    }
                }
            }

            return filename;
        }

        /// <summary>
        /// Posts the last recorded error fields, joined as method, message and stack trace. The
        /// fields are not cleared afterwards, so a second call sends the same error again.
        /// </summary>
        public static void SendErrorToDatabase()
        {
            AjaxRequest ajax = new AjaxRequest();
            Dictionary<string, string> post = new Dictionary<string, string>();
            post.Add("action", "reportSaveError");
            post.Add("custid", PlayerPrefs.GetString("prefservercid"));
            post.Add("errormsg", errorMethod + " - " + errorMessage + " - " + errorStackTrace);

            // don't send (super frequent) errors about disk full or too many open files
            if (errorMessage.IndexOf("Disk full") == -1 && errorMessage.IndexOf("Too many open files") == -1)
            {
                // Only a build whose version equals Game.latestVersion reports; any other build
                // sends nothing.
                string currVersion = Application.version;                

                if (Game.latestVersion == currVersion)
                {
                    ajax.Post(post, new AjaxRequestWWWCallback(SendErrorCallback));
                }
            }
        }

        private static void SendErrorCallback(WWW response)  { }

        /// <summary>
        /// Saves to the current slot without the toast, then uploads that slot to cloud slot 0.
        /// Because SaveGame runs to its final yield inside SaveData, the slot file is already
        /// written when CopySaveToCloud checks for it, unless the save was queued behind a running
        /// one.
        /// </summary>
        public static void InitiateCloudSave()
        {
            UI.GetInstance().ShowGenericLoading();
            ModalController.Instance().ShouldExitAfterCloudSave = false;

            SaveData(currentSlot, false);
            CopySaveToCloud(currentSlot, 0);
		}
        #endregion Loading and Saving Games
    }
}
