/*
 * Before a recent save is loaded, checks whether the cached asset bundle is current. If it is not,
 * asks the player to confirm a download, waits for that download, and then starts the save-load
 * coroutine; choosing cancel ends the flow without loading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    public partial class UI : MonoBehaviour
    {

	    /// <summary>
	    /// Values run from 0 to 8 in declaration order, so inserting a member shifts every later
	    /// value.
	    /// </summary>
	    public enum SecondSideBars {
		    ClubTabs = 0,
		    FacilitiesTabs,
		    CompTabs,
		    TransferTabs,
		    ShopTabs,
		    SettingsTab,
            SearchTabs,
            OppClubTabs,
            CommunityTabs,
	    }

       /// <summary>
       /// When the cache check passes, no modal is shown and the load starts at once.
       /// </summary>
       IEnumerator StartConfirmedSavegameLoad(int recentSaveID) {
            string fileVersionType = GetSaveFileVersionType(recentSaveID);
            if (!AssetBundleController.CheckCachedVersionUpToDate("prefabs_19", false)) {
                Coroutine downloadRoutine = null;
                bool cancelled = false;
                ModalController.Instance().CreateOKCancelModal(
                    "", 
                    "New game data needs to be downloaded before this save can be loaded. Continue?",
                () => {
                    ShowClubPickerLoadingPanel();
                    // Assigning downloadRoutine is what releases the WaitUntil below.
                    downloadRoutine = StartCoroutine(UI.GetInstance().GetAssetBundle());
                    ModalController.Instance().CloseModal();
                    Debug.Log("Download of asset bundles confirmed - user accepts its their responsibility to download over wifi");
                    return;
                },
                () => {
                    // Setting this flag is the only other way out of that wait.
                    cancelled = true;
                    ModalController.Instance().CloseAllModals();
                    Debug.LogError("Download of asset bundles rejected  - Exiting without Asset bundle download");
                    return;
                },
                "Download of frontend failed, contact Contoso Support", 
                true, 
                true, 
                false
                );
                // Suspends until the player chooses, then until the accept path's download ends.
                // If the player cancels, the coroutine ends without reaching the save load.
                yield return new WaitUntil(() => cancelled || downloadRoutine != null);
                if (cancelled) yield break;
                yield return downloadRoutine;
            }
            StartCoroutine(LoadSaveGameButtonClickHandler(recentSaveID));
        }
    }
}
