using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace cyberio
{
    // Type of Game.upload: moves save files to and from the cloud, the game server's save storage that
    // Save.GetFileFromCloud downloads from.
    public class Upload : MonoBehaviour
    {
        public void StartUpload(string localSaveFileName, int cloudSlotNumber, int localSlotNumber)
        {
            StartCoroutine(UploadSave(localSaveFileName, cloudSlotNumber, localSlotNumber));
        }

        // The slot file goes to the address GetFileFromCloud reads, with the slot's metadata for getcloudmeta.
        IEnumerator UploadSave(string localSaveFileName, int cloudSlotNumber, int localSlotNumber)
        {
            string customerID = PlayerPrefs.GetString("prefservercid");
            string uploadURL = AjaxRequest.GAME_SERVER_URL + "sm18saves/SM2019_save_" + cloudSlotNumber + "_" + customerID;
            if (Application.identifier.Contains("com.jallevik.sm2018"))
            {
                uploadURL = AjaxRequest.GAME_SERVER_URL + "cloud-saves/SM2019_save_" + customerID + "_" + cloudSlotNumber;
            }

            SaveMetadata metaData = Save.LoadMetaData(localSlotNumber);
            uploadURL += "?clubid=" + metaData.clubId
                + "&clubname=" + Uri.EscapeDataString(metaData.Name)
                + "&logofilename=" + Uri.EscapeDataString(metaData.ClubBadge)
                + "&savedate=" + Uri.EscapeDataString(metaData.SaveDate.ToString("yyyy-MM-dd HH:mm:ss"))
                + "&gamedate=" + Uri.EscapeDataString(metaData.GameDate.ToString("yyyy-MM-dd HH:mm:ss"));

            UnityWebRequest request = UnityWebRequest.Put(uploadURL, ES2.LoadRaw(localSaveFileName));
            yield return request.Send();

            if (request.error == null && request.responseCode == 200)
            {
                Save.SaveStatus[localSlotNumber] = SaveCloudStatus.UpToDate;
            }

            UI.GetInstance().HideGenericLoading();

            if (SaveLoadScreen.instance != null)
            {
                SaveLoadScreen.instance.drawSaveSlots();
            }

            // A backup asked for on the way out carries on to the exit.
            if (ModalController.Instance().ShouldExitAfterCloudSave)
            {
                ModalController.Instance().ShouldExitAfterCloudSave = false;
                StartCoroutine(ModalController.ExecuteExitCode());
            }
        }

        public void DownloadForWeb(int cloudSlotNumber)
        {
            throw new NotImplementedException();
        }

        public void StartTicketFileUpload(string saveName, int saveSlot, int ticketId)
        {
            StartCoroutine(UploadTicketFile(saveName, saveSlot, ticketId));
        }

        // The save goes with the support ticket, for the support team to look at.
        IEnumerator UploadTicketFile(string saveName, int saveSlot, int ticketId)
        {
            string uploadURL = AjaxRequest.GAME_SERVER_URL + "ticket-saves/" + ticketId
                + "?custid=" + PlayerPrefs.GetString("prefservercid")
                + "&savename=" + Uri.EscapeDataString(saveName)
                + "&saveslot=" + saveSlot;
            UnityWebRequest request = UnityWebRequest.Put(uploadURL, ES2.LoadRaw(saveName));
            yield return request.Send();
        }
    }
}
