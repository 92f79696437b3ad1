/*
 * Shows a loading overlay while the game moves into the match scene. Awake points the overlay
 * canvas at the game camera, zeroes the progress bar and shows the translated loading text and the
 * logo. Update waits until only one scene is loaded, then starts a single coroutine. That
 * coroutine clears the image caches on Game.instance, unloads unused assets while feeding their
 * progress to the bar, and loads build scene 2 with activation held back until loading reaches
 * 0.9.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace cyberio
{
    public class PreMatch : MonoBehaviour
    {
        /// <summary>
        /// Set when the unload coroutine starts, so Update launches it only once.
        /// </summary>
        bool startedUnload;
        ProgressBar progBar;

        void Awake()
        {
            GameObject.Find("OverlayCanvasMatch").GetComponent<Canvas>().worldCamera = GameObject.Find("SceneManager/CameraAnchor/GameCamera").GetComponent<Camera>();
            progBar = transform.Find("OverlayCanvasMatch/LoadSpinner/LoadingPanel/ProgressBar").GetComponent<ProgressBar>();
            progBar.gameObject.SetActive(true);
            progBar.currentAmount = 0;
            progBar.targetAmount = 0;
            progBar.maxAmount = 0;
            GameObject loadSpinner = GameObject.Find("OverlayCanvasMatch/LoadSpinner");
            loadSpinner.transform.Find("LoadingPanel/Text").GetComponent<Text>().text = Translation.GetText("loading");
            loadSpinner.transform.Find("LoadingPanel/Logo").gameObject.SetActive(true);
            loadSpinner.GetComponent<CanvasGroup>().alpha = 1;
        }

        void Start()
        {

        }

        void Update()
        {
            // The unload waits until SceneManager reports a single loaded scene, so it runs after
            // any other scene has gone.
            if(SceneManager.sceneCount == 1 && !startedUnload) {
                startedUnload = true;
                StartCoroutine(UnloadMenuDataAndProgressToMatch());
            }
        }

        IEnumerator UnloadMenuDataAndProgressToMatch()
        {
            // Replacing the cache dictionaries drops their references to cached images, so
            // UnloadUnusedAssets below can free those assets.
            Game.instance.cachedPlayerImages = new Dictionary<string, Cache>();
            Game.instance.cachedClubImages = new Dictionary<string, Cache>();            
            Game.instance.cachedCupImages = new Dictionary<string, Cache>();
            Game.instance.cachedLeagueImages = new Dictionary<string, Cache>();
            
            AsyncOperation unloading = Resources.UnloadUnusedAssets();
            while (!unloading.isDone)
            {
                progBar.targetAmount = unloading.progress;
                yield return null;
            }

            yield return new WaitForSeconds(0.2f);

            AsyncOperation async = SceneManager.LoadSceneAsync(2);
            // While allowSceneActivation is false, Unity holds the load's progress at 0.9, so the
            // loop below waits for exactly that value before letting the scene activate.
            async.allowSceneActivation = false;
            while (async.progress < 0.9f)
            {
                yield return null;
            }

            async.allowSceneActivation = true;
            yield return async;
        }
    }
}
