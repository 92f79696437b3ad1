using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Networking;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace cyberio
{
    public class MatchBillboardController : MonoBehaviour
    {
        float deltaTime;
        public static MatchBillboardController instance;

        bool transitioning = false;
        float progress = 0;
        float offsetProgress = 0;
        float timeToAnimate = 1.0f;
        bool scrolling = true;
        Vector2 currentOffset = new Vector2();
        float timeToScrollOnce = 20;
        public List<AnimationCurve> scrollingAnimCurves;
        int randomCurveIndex;
        Material billboardMat;
        Texture currentAdDisplayed;
        public int totalAdsToRequest = 3;

        public List<Texture> advertQueue = new List<Texture>();
        bool nextAdRequested;

        float[] advertTimes = new float[] { };
        float secondsAdvertShownFor = 0;
        int[] advertViews = new int[] { };

        int currentAdvertType;
        bool defaultImageShown = true;
        bool loop = true;
        int lastAdIndex;
        int nextAdIndex;

        int chanceToShowOurAd;

        [HideInInspector]
        public float timeBetweenAds = 30;

        BidStackResonse bidStackResponse;
        string[] adImageURLs = new string[] { };
        System.Random rng = new System.Random();

#region getter&setters

        public bool Scrolling
        {
            set
            {
                scrolling = value;
            }
        }

#endregion

        public void SetupBillboards()
        {
            Material[] billboardMats = GameObject.Find("PitchExtras/HoardingsE").GetComponent<MeshRenderer>().sharedMaterials;
            billboardMat = new Material(billboardMats[1]);
            billboardMats[1] = billboardMat;
            GameObject.Find("PitchExtras/HoardingsE").GetComponent<MeshRenderer>().sharedMaterials = billboardMats;
            GameObject.Find("PitchExtras/HoardingsN").GetComponent<MeshRenderer>().sharedMaterials = billboardMats;
            GameObject.Find("PitchExtras/HoardingsW").GetComponent<MeshRenderer>().sharedMaterials = billboardMats;
            GameObject.Find("PitchExtras/HoardingsS").GetComponent<MeshRenderer>().sharedMaterials = billboardMats;
            currentAdDisplayed = billboardMat.GetTexture("_Texture1");
        }

        //always make sure to awake before start!
        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Destroy(this);
            }
        }

        void Start()
        {
            currentAdvertType = Game.instance.matchAdvertType;

            if (currentAdvertType!=0)
            {
                System.Random chance = new System.Random();
                int randomChance = chance.Next(0, 100);

                chanceToShowOurAd = Game.instance.percentageOfMatchesToShowOurAds;
                if (randomChance < chanceToShowOurAd)
                {
                    currentAdvertType = 1;
                }
            }

            string eventName = "PitchAdvertType";
            AppsFlyerPluginWrapper.TrackEvent(eventName, currentAdvertType.ToString());
            Analytics.CustomEvent(eventName + currentAdvertType);
            FacebookManager.CustomEvent(eventName + currentAdvertType);

            timeBetweenAds = Game.instance.matchAdvertLength;
            totalAdsToRequest = Game.instance.matchAdsToRequest;
            
            advertTimes = new float[totalAdsToRequest];
            advertViews = new int[totalAdsToRequest];

            GetAdvertsToDisplay();
        }

        private void Update()
        {
            //make sure we don't bother watching them if game is won/lost!
            if (!SeController.instance.HasFinishedMatch)
            {
                deltaTime = Time.deltaTime;

                //make sure we're not on a pause!
                if (SeController.instance.TimeScale == 1 && !transitioning && MatchCameraController.instance.currentCamType == CameraTypes.TV_CAM && !defaultImageShown)
                {
                    secondsAdvertShownFor += deltaTime;
                }

                if (transitioning)
                {
                    if (progress < 1)
                    {
                        progress += deltaTime * SeController.instance.TimeScale / timeToAnimate;
                        billboardMat.SetFloat("_Transition", progress);
                    }
                    else
                    {
                        FinishTransition();
                    }
                }

                //make sure we're not on a pause!
                if (scrolling && SeController.instance.TimeScale == 1)
                {
                    billboardMat.SetTextureOffset("_Texture1", currentOffset);
                    billboardMat.SetTextureOffset("_Texture2", currentOffset);

                    offsetProgress += deltaTime * SeController.instance.TimeScale / timeToScrollOnce;

                    currentOffset.x = scrollingAnimCurves[randomCurveIndex].Evaluate(offsetProgress);

                    if(offsetProgress > 1)
                    {
                        offsetProgress -= 1;
                        randomCurveIndex = rng.Next(0, scrollingAnimCurves.Count);
                    }
                }

                if (secondsAdvertShownFor > timeBetweenAds && !nextAdRequested)
                {
                    DisplayNextAd();
                }
            }
        }

        public void StartTransition()
        {
            ResetTransition();

            if (advertQueue.Count > 0)
            {
                transitioning = true;
                currentAdDisplayed = advertQueue[nextAdIndex];
                billboardMat.SetTexture("_Texture2", advertQueue[nextAdIndex]);
            }
        }

        private void FinishTransition()
        {
            progress = 0;
            transitioning = false;
            billboardMat.SetFloat("_Transition", progress);
            billboardMat.SetTexture("_Texture1", currentAdDisplayed);

            if (defaultImageShown)
            {
                defaultImageShown = false;
            }
            else
            {
                advertTimes[lastAdIndex] += secondsAdvertShownFor;
            }

            nextAdRequested = false;
            secondsAdvertShownFor = 0;
            nextAdIndex++;
            lastAdIndex = nextAdIndex - 1;
        }

        public void ResetTransition()
        {
            progress = 0;
            billboardMat.SetFloat("_Transition", progress);
        }

        #region Advertising

        private void GetAdvertsToDisplay()
        {
            switch (currentAdvertType)
            {
                //no ads
                case 0:
                    break;

                //our ads
                case 1:
                    adImageURLs = Game.instance.selfHostedAdvertURLs;
                    if (adImageURLs.Length == 0)
                    {
                        return;
                    }
                    else
                    {
                        DisplayNextAd();
                    }
                    break;
                //bidstack ads
                case 2:
                    StartCoroutine(StartBidStackSession());
                    break;
                //test ads
                case 99:
                    break;
            }
        }

        private void DisplayNextAd()
        {
            nextAdRequested = true;

            if (nextAdIndex < adImageURLs.Length)
            {
                if (advertQueue.Count < adImageURLs.Length)
                {
                    StartCoroutine(GetAdImage(adImageURLs[nextAdIndex]));
                }
                else
                {
                    ShowAdImage();
                }
            }
            else if(loop && advertQueue.Count>1)
            {
                lastAdIndex = nextAdIndex - 1;
                nextAdIndex = 0;

                ShowAdImage();
            }
        }

        IEnumerator GetAdImage(string adImageURL)
        {
            yield return new WaitForSeconds(5);

            WWW www = new WWW(adImageURL);
            yield return www;

            if (Helpers.WebRequestSuccessful(www))
            {
                Texture2D advert = new Texture2D(4, 4, TextureFormat.ARGB32, false);
                www.LoadImageIntoTexture(advert);
                advertQueue.Add(advert);
                ShowAdImage();
            }
        }

        private void ShowAdImage()
        {
            if (nextAdIndex >= advertViews.Length)
            {
                Array.Resize(ref advertViews, nextAdIndex + 1);
                Array.Resize(ref advertTimes, nextAdIndex + 1);
            }
            advertViews[nextAdIndex]++;
            StartTransition();
        }

        IEnumerator StartBidStackSession()
        {
            string customerID = PlayerPrefs.GetString("prefservercid");
            int age = 0;
            string gender = "male";

            string version = "SM/" + Application.version;
            #if UNITY_ANDROID
            version += " (Android)";
            #endif

            #if UNITY_IPHONE
            version+=" (iOS)";
            #endif


            int adQuantity = totalAdsToRequest;
            string authkey = "YOUR_BIDSTACK_AUTH_KEY";
            int tagID = 12; //ambient billboard

            string formField = "{\"auth_key\":\"" + authkey + "\",\"user\":{\"id\":\"" + customerID +
                "\",\"age\":\"" + age + "\",\"gender\":\"" + gender + "\"},\"device\":{\"ua\":\"" + version + 
                "\"},\"ad\":[{\"quantity\":" + adQuantity + ",\"tag_id\":" + tagID + "}]}";

            UnityWebRequest webRequest = UnityWebRequest.Put(AjaxRequest.GAME_SERVER_URL + "session/start", Encoding.UTF8.GetBytes(formField));

            webRequest.method = "POST";
            webRequest.SetRequestHeader("Accept-Encoding", "gzip");
            webRequest.uploadHandler.contentType = "application/json";

            yield return webRequest.Send();

            if (webRequest.error == null)
            {
                Game.LogConsole("Bidstack session STARTED successfully");

                ProcessBidstackStartResponse(webRequest.downloadHandler);
            }
            else
            {
                Game.LogConsole(webRequest.error);
            }

            webRequest.Dispose();
        }

        private void ProcessBidstackStartResponse(DownloadHandler download)
        {
            string newData = Encoding.UTF8.GetString(Decompress(download.data));

            newData = newData.Replace("[[", "[");
            newData = newData.Replace("]]", "]");

            bidStackResponse = JsonUtility.FromJson<BidStackResonse>(newData);
            
            adImageURLs = new string[bidStackResponse.data.Count];

            for (int i = 0; i < bidStackResponse.data.Count; i++)
            {
                adImageURLs[i] = bidStackResponse.data[i].ad_url;
            }

            if (adImageURLs.Length > 0)
            {
                StartCoroutine(GetAdImage(adImageURLs[nextAdIndex]));
            }
            else
            {
                Game.LogConsole("No bidstack ads returned!");
            }
        }

        IEnumerator EndBidStackSession()
        {
            if (bidStackResponse == null || bidStackResponse.data == null)
            {
                yield break;
            }

            string authkey = "YOUR_BIDSTACK_AUTH_KEY";
            int tagID = 12; //ambient billboard

            string sessionID = bidStackResponse.session_id;
            string adInfoString = string.Empty;
            int adCount = Mathf.Min(totalAdsToRequest, bidStackResponse.data.Count);

            for (int i=0;i<adCount;i++)
            {
                adInfoString += "{\"id\":\"" + bidStackResponse.data[i].id + "\",\"views\":" + advertViews[i] + ",\"clicks\":" + 0 + "}";
                if (i < adCount - 1)
                {
                    adInfoString += ",";
                }
            }

            //we need a rounded ad time so bidstack validator doesn't get confused
            string formField = "{\"auth_key\":\"" + authkey +
                               "\",\"session_id\":\"" + sessionID +

                               "\",\"ads\":[" + adInfoString +

                               "],\"ext\":{\"data\":[{\"key\":\"advert-duration\",\"type\":\"integer\"," +
                               "\"value\":" + Mathf.RoundToInt(timeBetweenAds) + "}]" +
                               "}}";

            UnityWebRequest webRequest = UnityWebRequest.Put(AjaxRequest.GAME_SERVER_URL + "session/end", Encoding.UTF8.GetBytes(formField));

            webRequest.method = "POST";
            webRequest.SetRequestHeader("Accept-Encoding", "gzip");
            webRequest.uploadHandler.contentType = "application/json";

            yield return webRequest.Send();

            if (webRequest.error == null)
            {
                ProcessBidstackEndResponse(webRequest.downloadHandler);
            }
            else
            {
                Game.LogConsole(webRequest.error);
            }

            webRequest.Dispose();
        }

        private void ProcessBidstackEndResponse(DownloadHandler download)
        {
            Game.LogConsole("Bidstack session ENDED successfully");
        }

        private byte[] Decompress(byte[] gzip)
        {
            // Create a GZIP stream with decompression mode.
            // ... Then create a buffer and write into while reading from the GZIP stream.
            using (GZipStream stream = new GZipStream(new MemoryStream(gzip), CompressionMode.Decompress))
            {
                const int size = 4096;
                byte[] buffer = new byte[size];
                using (MemoryStream memory = new MemoryStream())
                {
                    int count = 0;
                    do
                    {
                        count = stream.Read(buffer, 0, size);
                        if (count > 0)
                        {
                            memory.Write(buffer, 0, count);
                        }
                    }
                    while (count > 0);
                    return memory.ToArray();
                }
            }
        }

        public void MatchEnded()
        {
            switch (currentAdvertType)
            {
                //no ads
                case 0:
                    break;

                //our ads
                case 1:
                    adImageURLs = Game.instance.selfHostedAdvertURLs;
                    break;
                //bidstack ads
                case 2:
                    StartCoroutine(EndBidStackSession());
                    break;
                //test ads
                case 99:
                    break;
            }
        }

#endregion
    }

    [Serializable]
    public class BidStackResonse
    {
        public int status;
        public string message;
        public string session_id;
        public List<BidStackData> data;
    }    
}
