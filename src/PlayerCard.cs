/*
 * Fills a player card's text, flag, photo and attribute rows from the game's player data. Row i
 * reads groupedAttrs entry FIRST_GROUP + i and takes its title from the outfield or keeper list,
 * depending on the player's isKeeper flag. A value of -1 marks a group the player lacks.
 * InitAttributesPanel hides every row, and DrawPlayerMiniAttributes shows again those that apply.
 * The photo loads by coroutine on this object, or falls back to a default image when the player
 * has no photo name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// The player card of the profile and compare screens: his details, photo and the six
    /// attribute groups of PlayerAttributes.groupedAttrs (3 to 8).
    /// </summary>
    public class PlayerCard : MonoBehaviour
    {
        /// <summary>
        /// This is the groupedAttrs index of the first group shown; the rows use entries 3 to 8.
        /// </summary>
        const int FIRST_GROUP = 3;
        const int NUM_GROUPS = 6;

        // The group titles (as the compare screens name them), outfield and keeper.
        static readonly string[] outfieldGroupTitles = { "attr-tackling", "shooting", "attr-passing", "attr-dribbling", "attr-strength", "attr-pace" };
        /// <summary>
        /// Keepers have four titled groups, and the empty entries leave the last two rows without a
        /// name.
        /// </summary>
        static readonly string[] keeperGroupTitles = { "attr-shotStopping", "attr-passing", "attr-oneOnOnes", "attr-aerialAbility", "", "" };

        /// <summary>
        /// Clears the attribute rows of a card drawn before.
        /// </summary>
        public void InitAttributesPanel()
        {
            for (int i = 0; i < NUM_GROUPS; i++)
            {
                // Rows are hidden by their names, Attr0 to Attr5.
                transform.Find("Attributes/Attr" + i).gameObject.SetActive(false);
            }
        }

        public void FillPlayerDetails(int playerID, object details = null)
        {
            short clubID = Player.GetClubID(playerID);
            transform.Find("PlayerName").GetComponent<Text>().text = Player.GetName(playerID, true);
            transform.Find("PlayerPos").GetComponent<Text>().text = Helpers.GetPlayerPositionString(Player.GetPosition(playerID, true));
            transform.Find("PlayerPos").GetComponent<Text>().color = Player.GetPositionColour(playerID);
            transform.Find("PlayerAge").GetComponent<Text>().text = Player.GetAge(playerID).ToString();
            transform.Find("PlayerRating/Num").GetComponent<Text>().text = Player.GetRating(playerID).ToString();
            // A player whose club id is Club.NOCLUB is shown as a free agent.
            transform.Find("PlayerClub").GetComponent<Text>().text = clubID != Club.NOCLUB ? Club.GetName(clubID) : Translation.GetText("free-agent");
            // The flag is looked up by the country code of the player's nationality.
            transform.Find("PlayerNationality").GetComponent<Image>().sprite = ImageController.GetCountryFlag(CountryData.GetCode(PlayerData.GetCountryDataID(playerID)));
        }

        public void DrawPlayerMiniAttributes(int playerID)
        {
            // Without showAll, the rows of groups the player lacks stay hidden.
            DrawPlayerMiniAttributes(playerID, false);
        }

        /// <summary>
        /// The attribute groups the player has; showAll shows the rows of the groups he has not
        /// (a keeper's last two) too, empty.
        /// </summary>
        public void DrawPlayerMiniAttributes(int playerID, bool showAll)
        {
            PlayerAttributes attributes = Attributes.GetAttributesForDisplay(playerID);
            string[] titles = attributes.isKeeper ? keeperGroupTitles : outfieldGroupTitles;
            for (int i = 0; i < NUM_GROUPS; i++)
            {
                // When the value is -1, the row hides unless showAll is set, and its value text is
                // blank.
                int value = attributes.groupedAttrs[FIRST_GROUP + i];
                Transform row = transform.Find("Attributes/Attr" + i);
                row.gameObject.SetActive(value != -1 || showAll);
                // An empty title gives an empty name instead of a translation lookup.
                row.Find("Name").GetComponent<Text>().text = titles[i].Length > 0 ? Translation.GetText(titles[i]) : string.Empty;
                row.Find("Value").GetComponent<Text>().text = value != -1 ? value.ToString() : string.Empty;
                // The colour is taken for the value even when it is -1.
                row.Find("Value").GetComponent<Text>().color = Attributes.getAttributeValueColour(value);
            }
        }

        public void GetPlayerImage(int playerID)
        {
            string imgName = Game.instance.g_PlayerData[playerID].PhotoFileName;
            Image image = transform.Find("PlayerImage").GetComponent<Image>();
            // A missing photo name loads the default image. Otherwise the photo loads by coroutine
            // on this card through the player image cache.
            if (string.IsNullOrEmpty(imgName))
            {
                Game.instance.LoadDefaultImage(imgName, image);
            }
            else
            {
                StartCoroutine(Game.instance.LoadImage(Helpers.GetPlayerImageUrl(imgName), imgName, image, Game.instance.cachedPlayerImages, "TELSANEX_player_image_cache", "https://cdn.example/images/player/"));
            }
        }
    }
}
