/*
 * Holds the Facebook-backed parts of ModalController. It loads friends' profile pictures using
 * three static dictionaries, builds the friends leaderboard modal from a server reply, sends and
 * claims gifts between players, and runs the invite-reward claim and the connect-to-Facebook
 * modal. A picture is looked up in memory first, then in a file under facebookImgDir, then through
 * the Graph API; the file and API paths store the sprite by url, so the next request is served
 * from memory. FacebookInviteModal names its modal so later server callbacks can find it with
 * GameObject.Find.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using Facebook.Unity;

namespace cyberio
{
    public partial class ModalController : MonoBehaviour
    {
        public static bool rewardAdFailedToLoad = true;

        /// <summary>
        /// Both dictionaries are keyed by Facebook id and filled by UserFacebookPictureCallback.
        /// The leaderboard uses them to replace the server's picture and name on a row.
        /// </summary>
        public static Dictionary<string, string> facebookImageUrl = new Dictionary<string, string>();
        public static Dictionary<string, string> facebookName = new Dictionary<string, string>();
        /// <summary>
        /// Sprites are keyed by picture url rather than by Facebook id, so a new url for the same
        /// person loads a fresh picture.
        /// </summary>
        public static Dictionary<string, Sprite> facebookImageSprites = new Dictionary<string, Sprite>();

        public void GetFacebookImage(string url, string facebookID, string imageName, Image img)
        {
            Debug.Log("Get Facebook image for facebookID:" + facebookID);
            // On a memory hit the stored sprite is applied, and a null img simply skips the
            // assignment.
            if (facebookImageSprites.ContainsKey(url))
            {
                Debug.Log("Getting Facebook image from memory for facebookID:" + facebookID);

                Sprite facebookImageSprite = facebookImageSprites[url];
                if (img != null)
                {
                    img.sprite = facebookImageSprite;
                }
            }
            else
            {
                // The cached file's path is facebookImgDir combined with the imageName the caller
                // passes; FacebookLeaderboardCallback builds it with GetFacebookImageName.
                string imgPath = Path.Combine(facebookImgDir, imageName);

                // Get from cached image if exists
                if (File.Exists(imgPath))
                {
                    Debug.Log("Getting Facebook image from the device for facebookID:" + facebookID);

                    byte[] fileData = File.ReadAllBytes(imgPath);
                    Texture2D tex = new Texture2D(2, 2, TextureFormat.BGRA32, false);
                    // LoadImage replaces the 2x2 size with the decoded image's own dimensions, so
                    // the sprite rect below covers the whole picture.
                    tex.LoadImage(fileData);
                    Sprite facebookImageSprite = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                    img.sprite = facebookImageSprite;
                    // Storing the sprite by url sends the next call for this url down the memory
                    // branch, with no file read.
                    facebookImageSprites[url] = facebookImageSprite;
                }
                else // Get from API
                {
                    Debug.Log("Getting Facebook image from an API call for facebookID:" + facebookID);

                    // Requests a 128x128 square picture from the Graph API. The reply arrives
                    // later, so img is set in FetchFacebookImageAPICallback with caching on.
                    FB.API("/" + facebookID + "/picture?type=square&height=128&width=128", HttpMethod.GET,
                    delegate (IGraphResult result)
                    {
                        FetchFacebookImageAPICallback(result, url, imageName, img);
                    }
                    );
                }
            }
        }

        public void FetchFacebookImageAPICallback(IGraphResult result, string url, string imageName, Image imageToChange, bool cache = true)
        {
            // With no texture in the result, nothing changes: the Image keeps its sprite and
            // nothing is cached, so a later call asks the API again.
            if (result.Texture == null)
            {
                Debug.Log("Failed to download image");
                return;
            }

            Texture2D t = result.Texture;
            Sprite facebookImageSprite = Sprite.Create(t, new Rect(0.0f, 0.0f, t.width, t.height), new Vector2(0.5f, 0.5f));
            imageToChange.sprite = facebookImageSprite;

            // cache defaults to true; passing false applies the sprite without storing it under
            // url.
            if (cache)
            {
                facebookImageSprites[url] = facebookImageSprite;
            }
        }

        void GetUserFacebookPicture()
        {
            Debug.Log("GetUserFacebookPicture()()");

            // Nothing is requested unless the SDK is initialised and a user is logged in.
            if (FB.IsInitialized && FB.IsLoggedIn)
            {
                // One /me call asks for id, picture and name together; UserFacebookPictureCallback
                // stores them.
                FB.API("/me?fields=id,picture,name", HttpMethod.GET, UserFacebookPictureCallback);
            }
        }

        private void UserFacebookPictureCallback(IGraphResult result)
        {
            IDictionary<string, object> resultDictionary = result.ResultDictionary;
            string id = resultDictionary["id"].ToString();
            // The picture url sits two levels down in the result, under picture and then data.
            Dictionary<string, object> picture = (Dictionary<string, object>)resultDictionary["picture"];
            Dictionary<string, object> data = (Dictionary<string, object>)picture["data"];
            string url = data["url"].ToString();

            facebookName[id] = (string)resultDictionary["name"];
            facebookImageUrl[id] = url;
            facebookIDs.Add(id);
        }

        public void GetFacebookLeaderboard(string friendsData)
        {
            Debug.Log("88--8-8-8-8-8-8 - FacebookLoginCallback friendsData is: " + friendsData);

            // If no Facebook id has been saved yet, it is taken from the current access token's
            // UserId and saved, so later calls reuse the stored one.
            string preffacebookid = PlayerPrefs.GetString("preffacebookid");
            string accessToken = AccessToken.CurrentAccessToken.TokenString;

            if (preffacebookid == string.Empty)
            {
                AccessToken fbaccess = AccessToken.CurrentAccessToken;
                PlayerPrefs.SetString("preffacebookid", fbaccess.UserId);
                preffacebookid = fbaccess.UserId;
            }

            AjaxRequest req = new AjaxRequest();
            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("action", "facebookleaderboard");
            postData.Add("facebookuserid", preffacebookid);
            postData.Add("accesstokenfb", accessToken);
            postData.Add("friendsdata", friendsData);

            // The server gets the action, the user's id and token and the friendsData passed in.
            // FacebookLeaderboardCallback builds the rows from its reply.
            req.Post(postData, new AjaxRequestWWWCallback(FacebookLeaderboardCallback));
        }

        public void claimCustomerGift(int customerID)
        {
            CloseAllModals();

            GameObject prefab = null;
            prefab = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref prefab, "BonusModal", "Modals");
            GameObject go = DisplayModal(prefab, Translation.GetText("free-bonus"));

            if (go == null)
                return;

            // When IsChinaBuild is set, the club points and cash icons are swapped for sprites
            // loaded from Resources.
            if (Game.instance.IsChinaBuild)
            {
                go.transform.Find("BottomPanel/Panel/ClubPoints/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("ChinaShop/clubpoint");
                go.transform.Find("BottomPanel/Panel/Cash/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("ChinaShop/greencash1");
            }

            AjaxRequest req = UI.GetInstance().gameObject.AddComponent<AjaxRequest>();
            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("action", "claimGift");
            postData.Add("sendfromID", customerID.ToString());
            postData.Add("custid", PlayerPrefs.GetString("prefservercid"));
            // waitingForAjaxRequest is raised before the post. Any running ForceAjaxFinished
            // coroutine is stopped before a new one starts, so only one runs at a time.
            // openPackCallback handles the server reply.
            waitingForAjaxRequest = true;
            if (ajaxWaitOverride != null)
            {
                StopCoroutine(ajaxWaitOverride);
            }
            ajaxWaitOverride = StartCoroutine(ForceAjaxFinished());
            req.Post(postData, new AjaxRequestWWWCallback(openPackCallback));
        }

        public static void sendCustomerGift(int customerID)
        {
            // Being static, this posts the send action and then hides that friend's send box at
            // once, without waiting for the reply.
            AjaxRequest req = UI.GetInstance().gameObject.AddComponent<AjaxRequest>();
            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("action", "sendGift");
            postData.Add("sendtoID", customerID.ToString());
            postData.Add("custid", PlayerPrefs.GetString("prefservercid"));
            req.Post(postData, new AjaxRequestWWWCallback(sendCustomerGiftCallback));

            GameObject friendsLeaderboardModal = GameObject.Find("FriendsLeaderboardModal(Clone)");
            var UserPanel = friendsLeaderboardModal.transform.Find("BottomPanel/LeaderboardContainer/ScrollView/UserPanel").gameObject;
            // The row is found by the name "PlayerRow" plus the customer id, which
            // FacebookLeaderboardCallback gives each clone.
            var row = UserPanel.transform.Find("PlayerRow" + customerID + "/PlayerContent/Gift/SendBox").gameObject;
            row.SetActive(false);
        }

        public static void sendCustomerGiftCallback(UnityEngine.WWW response)
        {
            var mRes = SimpleJSON.JSON.Parse(response.text);
            var customerTo = mRes["customerToID"];

            // A customerToID field in the reply counts as success: a toast is shown and a push
            // notification is queued for that customer. Without that field, the server error toast
            // is shown.
            if (customerTo != null)
            {
                Helpers.ShowToast(Translation.GetText("gift-sent"));
                Game.instance.pushNotifications.SendPsuhNotificationToQue(1, customerTo.AsInt);
            }
            else
            {
                Helpers.ShowToast(Translation.GetText("error-server"));
            }
        }

        public void FacebookLeaderboardCallback(UnityEngine.WWW response)
        {
            Debug.Log("88--8-8-8-8-8-8 - FacebookLeaderboardCallback() response.downloadHandler.text: " + response.text);

            // The reply is dropped if the leaderboard modal was closed before it arrived.
            GameObject friendsLeaderboardModal = GameObject.Find("FriendsLeaderboardModal(Clone)");
            if (friendsLeaderboardModal == null)
                return;
            var UserPanel = friendsLeaderboardModal.transform.Find("BottomPanel/LeaderboardContainer/ScrollView/UserPanel").gameObject;
            // The original "PlayerRow" child is the template. Every clone is renamed with its
            // customer id, which is how sendCustomerGift finds a row later.
            var playerRow = UserPanel.transform.Find("PlayerRow").gameObject;
            var mRes = SimpleJSON.JSON.Parse(response.text);
            var leaderboardData = mRes["FacebookLeaderboardData"];

            // The loading panel is hidden whether or not the reply holds any leaderboard data.
            friendsLeaderboardModal.transform.Find("BottomPanel/LoadingPanel").gameObject.SetActive(false);

            friendsLeaderboardModal.transform.Find("BottomPanel/LeaderboardContainer/Invitefriends/WeeklyPoints").GetComponent<Text>().text = Translation.TemplateReplace(
                Translation.GetText("gift-timelimit-text"),
                new Dictionary<string, string> { { "24", "24" } });

            friendsLeaderboardModal.transform.Find("BottomPanel/LeaderboardContainer/Headers/Pos").GetComponent<Text>().text = Translation.GetText("Squad-Position");
            friendsLeaderboardModal.transform.Find("BottomPanel/LeaderboardContainer/Headers/Name").GetComponent<Text>().text = Translation.GetText("Squad-Name");
            friendsLeaderboardModal.transform.Find("BottomPanel/LeaderboardContainer/Headers/WeeklyPoints").GetComponent<Text>().text = Translation.GetText("weekly-points");
            friendsLeaderboardModal.transform.Find("BottomPanel/LeaderboardContainer/Headers/MonthlyPoints").GetComponent<Text>().text = Translation.GetText("total-points");
            // The gift labels are set on the template before cloning, so every clone inherits
            // them.
            UserPanel.transform.Find("PlayerRow/PlayerContent/Gift/ReceiveBox/Text (1)").GetComponent<Text>().text = Translation.GetText("open-gift");
            UserPanel.transform.Find("PlayerRow/PlayerContent/Gift/SendBox/Text").GetComponent<Text>().text = Translation.GetText("send-gift");

            if (leaderboardData != null)
            {
                for (int i = 0; i < leaderboardData.Count; i++)
                {
                    var playerRowDupe = Instantiate(playerRow, UserPanel.transform);
                    playerRowDupe.name = "PlayerRow" + leaderboardData[i]["CustomerID"];
                    playerRowDupe.SetActive(true);
                    // Position is the entry's place in the server array plus one, so the third
                    // entry shows 3; no sorting happens here.
                    playerRowDupe.transform.Find("PlayerContent/Pos").GetComponent<Text>().text = (i + 1).ToString();
                    playerRowDupe.transform.Find("PlayerContent/Name").GetComponent<Text>().text = leaderboardData[i]["ManagerName"];
                    playerRowDupe.transform.Find("PlayerContent/WeeklyPoints").GetComponent<Text>().text = leaderboardData[i]["WeeklyManagerPoints"];
                    playerRowDupe.transform.Find("PlayerContent/MonthlyPoints").GetComponent<Text>().text = leaderboardData[i]["TotalManagerPoints"];

                    // customerID is declared inside the loop, so each row's send and claim lambdas
                    // capture their own value.
                    int customerID = leaderboardData[i]["CustomerID"].AsInt;

                    //set image
                    string facebookID = leaderboardData[i]["FacebookID"];

                    // The server's picture and name are replaced only for Facebook ids already in
                    // facebookImageUrl and facebookName. Other rows keep the server's name and the
                    // template picture.
                    if (facebookImageUrl.ContainsKey(facebookID))
                    {
                        string pictureURL = facebookImageUrl[facebookID];
                        Image image = playerRowDupe.transform.Find("PlayerContent/Profilepic/Box/PlayerImage").GetComponent<Image>();
                        GetFacebookImage(pictureURL, facebookID, GetFacebookImageName(facebookID, pictureURL), image);
                    }

                    //set name
                    if (facebookName.ContainsKey(facebookID))
                    {
                        playerRowDupe.transform.Find("PlayerContent/Name").GetComponent<Text>().text = facebookName[facebookID];
                    }

                    // A VIP value of 0 hides the badge; any other value leaves it as the template
                    // had it.
                    if (leaderboardData[i]["VIP"].AsInt == 0)
                    {
                        playerRowDupe.transform.Find("PlayerContent/vip/Box").gameObject.SetActive(false);
                    }

                    // The saved server customer id marks the user's own row, which is highlighted
                    // and shows neither gift box.
                    int custID = int.Parse(PlayerPrefs.GetString("prefservercid"));

                    if (custID == customerID)
                    {
                        playerRowDupe.transform.Find("PlayerContent/Gift/SendBox").gameObject.SetActive(false);
                        playerRowDupe.transform.Find("PlayerContent/Gift/ReceiveBox").gameObject.SetActive(false);
                        playerRowDupe.transform.Find("PlayerContent/PlayerHighlight").gameObject.SetActive(true);
                    }
                    else
                    {
                        // For other rows, GiftSent 1 hides the send box. Any other value shows it
                        // and wires it to sendCustomerGift for this row's customer.
                        if (leaderboardData[i]["GiftSent"].AsInt == 1)
                        {
                            playerRowDupe.transform.Find("PlayerContent/Gift/SendBox").gameObject.SetActive(false);
                        }
                        else
                        {
                            playerRowDupe.transform.Find("PlayerContent/Gift/SendBox").gameObject.SetActive(true);
                            Button sendButton = playerRowDupe.transform.Find("PlayerContent/Gift/SendBox").GetComponent<Button>();
                            sendButton.onClick.AddListener(() => sendCustomerGift(customerID));
                        }

                        // A received gift wins over sending: the send box is hidden even if it was
                        // just shown, and the receive box opens claimCustomerGift. With GiftSent 0
                        // and GiftReceived 1, only the receive box shows.
                        if (leaderboardData[i]["GiftReceived"].AsInt == 1)
                        {
                            playerRowDupe.transform.Find("PlayerContent/Gift/SendBox").gameObject.SetActive(false);
                            playerRowDupe.transform.Find("PlayerContent/Gift/ReceiveBox").gameObject.SetActive(true);
                            Button receiveButton = playerRowDupe.transform.Find("PlayerContent/Gift/ReceiveBox").GetComponent<Button>();
                            receiveButton.onClick.AddListener(() => claimCustomerGift(customerID));
                        }
                        else
                        {
                            playerRowDupe.transform.Find("PlayerContent/Gift/ReceiveBox").gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        public void FacebookInviteModal()
        {
            Debug.Log("FacebookInviteModal()");

            GameObject prefab = null;
            // Desktop builds load a different prefab path, but both are renamed below so the same
            // lookups work.
            string fbModalScenePath = Game.isDesktop ? "Modals/FriendsLeaderboardModal _Desktop" : "Modals/FriendsLeaderboardModal";
            prefab = Resources.Load<GameObject>(fbModalScenePath);

            GameObject go = DisplayModal(prefab, Translation.GetText("friends-leaderboard"));
            if (go == null)
                return;
            // This is the exact name that FacebookLeaderboardCallback and sendCustomerGift pass to
            // GameObject.Find.
            go.name = "FriendsLeaderboardModal(Clone)";
            go.transform.Find("BottomPanel/LoadingPanel/Text").GetComponent<Text>().text = Translation.GetText("loading");

            // The loading text stays visible until FacebookLeaderboardCallback hides the
            // LoadingPanel.
            GetFacebookFriends();

            go.transform.Find("BottomPanel/LeaderboardContainer/Invitefriends/Box/Text").GetComponent<Text>().text = Translation.GetText("invite-friends");
            Button invite = go.transform.Find("BottomPanel/LeaderboardContainer/Invitefriends/Box").GetComponent<Button>();
            invite.onClick.AddListener(() =>
            {
                // The invite starts a game request through FacebookManager and closes the modal
                // straight away.
                FacebookManager.Instance.FacebookGameRequest();
                CloseModal();
            });
        }

        public void ShowClaimFBInviteRewardModal()
        {
            Game game = Game.instance;

            GameObject prefab = null;
            prefab = Resources.Load<GameObject>("Modals/ClaimFBInviteRewardModal");
            GameObject go = DisplayModal(prefab, Translation.GetText("claim-reward"));

            if (go == null)
                return;

            GameObject bottomPanel = go.transform.Find("BottomPanel").gameObject;
            GameObject infoPanel = bottomPanel.transform.Find("InfoPanel").gameObject;
            GameObject panel = infoPanel.transform.Find("Panel").gameObject;
            GameObject claimBtn = panel.transform.Find("FacebookClaim").gameObject;

            infoPanel.transform.Find("Header/Text").GetComponent<Text>().text = Translation.GetText("claim-reward");
            // The count shown comes from game.acceptInviteData.numOfAcceptedInvites.
            panel.transform.Find("numofreq").GetComponent<Text>().text = game.acceptInviteData.numOfAcceptedInvites.ToString();

            claimBtn.GetComponent<Button>().onClick.AddListener(() =>
            {
                // The button is disabled first so further taps do nothing. The bundle is then
                // given locally before the server is told, through setFBInviteRewardClaimed with
                // the invite's request id.
                claimBtn.GetComponent<Button>().interactable = false;
                string bundleName = "smc_fb_bundle_1";
                Shop.GivePurchasedProduct(bundleName);
                string requestID = game.acceptInviteData.requestID;
                setFBInviteRewardClaimed(requestID);
            });
        }

        public void setFBInviteRewardClaimed(string requestID)
        {
            AjaxRequest req = new AjaxRequest();

            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("action", "setFBInviteRewardClaimed");
            postData.Add("requestid", requestID);
            // The saved Facebook id is sent as the inviter, next to the request id of the invite
            // being claimed.
            postData.Add("inviterid", PlayerPrefs.GetString("preffacebookid"));

            req.Post(postData, new AjaxRequestWWWCallback(setFBInviteRewardClaimedCallback));
        }

        public void setFBInviteRewardClaimedCallback(UnityEngine.WWW response)
        {
        }

        public void ConnectToFacebookModal()
        {
            GameObject prefab = null;
            prefab = Resources.Load<GameObject>("Modals/FacebookConnectModal");
            GameObject go = DisplayModal(prefab, Translation.GetText("facebook-connect"));

            // The previous Facebook id is read before the modal check; the login callback below
            // uses it to choose between rewarding and recording.
            string previousFacebookID = PlayerPrefs.GetString("prefpreviousfacebookid");
            Game game = Game.instance;

            if (go == null)
                return;

            go.transform.Find("TopPanel/Text").GetComponent<Text>().text = string.Empty;
            GameObject bottomPanel = go.transform.Find("BottomPanel").gameObject;

            bottomPanel.transform.Find("FacebookConnect/Text").GetComponent<Text>().text = Translation.TemplateReplace(
                Translation.GetText("connect-to-facebook"),
                new Dictionary<string, string> { { "Facebook", "Facebook" } });

            bottomPanel.transform.Find("Title").GetComponent<Text>().text = Translation.TemplateReplace(
                Translation.GetText("connect-to-facebook"),
                new Dictionary<string, string> { { "Facebook", "Facebook" } });

            bottomPanel.transform.Find("BenefitsPanel/Box1/Title").GetComponent<Text>().text = "1 x " + Translation.GetText("save-game-slots");
            bottomPanel.transform.Find("BenefitsPanel/Box2/Title").GetComponent<Text>().text = "100 " + Translation.GetText("upgrades-sm-credits");
            bottomPanel.transform.Find("BenefitsPanel/Box3/Title").GetComponent<Text>().text = Translation.GetText("friends-leaderboard");
            bottomPanel.transform.Find("BenefitsPanel/Box4/Title").GetComponent<Text>().text = Translation.GetText("open-gift") + " / " + Translation.GetText("send-gift");

            Button connectToFacebookBtn = bottomPanel.transform.Find("FacebookConnect").GetComponent<Button>();
            connectToFacebookBtn.onClick.RemoveAllListeners();
            // Cleared first so a reused button does not stack handlers. The flow runs login, then
            // the email request; a failed login does nothing and leaves the modal open.
            connectToFacebookBtn.onClick.AddListener(() =>
            {
                FacebookManager.FacebookLogin((loginSuccess, loginResult) =>
                {
                    if (loginSuccess)
                    {
                        FacebookManager.GetEmailAddress((emailSuccess, emailResult) =>
                        {
                            IGraphResult result = (IGraphResult)emailResult;
                            IDictionary<string, object> resultDictionary = result.ResultDictionary;

                            string mail = String.Empty;
                            int verifiedMail;

                            // When the Graph result has an email key, that email is used and
                            // verifiedMail is 1; otherwise mail is empty and verifiedMail is 0.
                            if (resultDictionary.ContainsKey("email"))
                            {
                                mail = resultDictionary["email"] as string;
                                verifiedMail = 1;
                            }
                            else
                            {
                                mail = String.Empty;
                                verifiedMail = 0;
                            }

                            // A saved previous id of exactly "0" leads to
                            // AwardFacebookLoginReward; any other value leads to RecordFacebookID.
                            // The modal closes either way.
                            if (previousFacebookID == "0")
                            {
                                FacebookManager.AwardFacebookLoginReward(mail, verifiedMail);
                                CloseModal();
                            }
                            else
                            {
                                FacebookManager.RecordFacebookID(mail, verifiedMail);
                                CloseModal();
                            }
                        });
                    }
                });
            });
        }
    }
}
