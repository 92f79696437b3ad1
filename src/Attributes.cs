using System;
using System.Collections.Generic;
using UnityEngine;

namespace cyberio
{
    /// <summary>
    /// Works out a player's attributes (PlayerAttributes) for display, for the match engine and
    /// for training, and names them.
    /// </summary>
    public class Attributes
    {
        // Attribute ids are indexes into PlayerAttributes.attrs, as LoadTeamToSE reads them: a
        // keeper uses 0-16 (10-16 the goalkeeping ones), an outfield player 0-27.
        public static List<int> allAttributesKeeper = new List<int> { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 };
        public static List<int> allAttributesOutfield = new List<int> { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27 };
        // Outfield marking and tackling.
        public static List<int> defenderOnlyAttributes = new List<int> { 10, 11 };
        // Outfield finishing and long shots.
        public static List<int> attackerOnlyAttributes = new List<int> { 15, 17 };

        // Attributes run from 1 to 20.
        public const int MAX_ATTRIBUTE = 20;

        // Text keys (attr-NAME) by attribute id, as LoadTeamToSE reads the ids.
        static readonly string[] outfieldNames = {
            "aggression", "composure", "concentration", "decisions", "pace", "strength", "aerialAbility", "flair",
            "leadership", "teamwork", "marking", "tackling", "positioning", "creativity", "movement", "finishing",
            "dribbling", "longShots", "crossing", "control", "longPassing", "passing", "corners", "freeKicks",
            "penalties", "stamina", "agility", "workRate" };
        static readonly string[] keeperNames = {
            "aggression", "composure", "concentration", "decisions", "pace", "strength", "aerialAbility", "reflexes",
            "leadership", "teamwork", "commandOfArea", "distribution", "handling", "oneOnOnes", "shotStopping", "positioning",
            "savingPenalties" };

        // How far above (+) or below (-) his general level a player of each line is in each
        // attribute: [attribute id, line] with the lines defender, midfielder, forward.
        static readonly int[,] outfieldEmphasis = {
            { 2, 0, -1 }, { -1, 0, 1 }, { 2, 0, -1 }, { 0, 1, 0 }, { -1, 0, 2 }, { 2, 0, 1 }, { 2, -2, 1 }, { -3, 1, 2 },
            { 1, 0, -1 }, { 1, 2, 0 }, { 3, -1, -4 }, { 3, 0, -4 }, { 3, 0, -1 }, { -3, 3, 1 }, { -3, 1, 3 }, { -5, 0, 3 },
            { -3, 1, 2 }, { -4, 1, 2 }, { -1, 1, 0 }, { -2, 1, 1 }, { 0, 2, -2 }, { 0, 2, -1 }, { -3, 1, -1 }, { -3, 1, 0 },
            { -3, 0, 2 }, { 0, 2, 0 }, { -1, 0, 1 }, { 1, 2, -1 } };
        static readonly int[] keeperEmphasis = { -2, 1, 2, 0, -4, 0, 1, 2, 0, 0, 2, 0, 2, 1, 3, 2, 1 };

        public static PlayerAttributes GetAttributesForDisplay(int playerID, AttrOpts opts = null)
        {
            if (opts == null)
            {
                opts = new AttrOpts();
                opts.SetDefaultAttrOpts();
            }
            return SetAttributesForPlayer(playerID, opts);
        }

        /// <summary>
        /// The attributes the engine plays with: those of the day, taken at the player's matchday
        /// rating (fitness and injury) and not rounded.
        /// </summary>
        public static PlayerAttributes GetAttributesForMatchEngine(int playerID, AttrOpts opts)
        {
            if (opts == null)
            {
                opts = new AttrOpts();
                opts.SetDefaultAttrOpts();
            }
            opts.matchdayrating = true;
            opts.donotround = true;
            return SetAttributesForPlayer(playerID, opts);
        }

        /// <summary>
        /// The attributes on opts.date: each attribute is the player's general level (his rating
        /// on the 1-20 scale) moved up or down by what his line stresses and by a lean of his own
        /// (fixed per player and attribute), plus what training (playertrainingon) and the youth
        /// academy (youthBoosts) added. attrsDisplay holds them rounded; groupedAttrs the rating,
        /// defending and attacking on the rating scale, then the compare screens' six groups (a
        /// keeper's last two -1: not shown).
        /// </summary>
        public static PlayerAttributes SetAttributesForPlayer(int playerID, AttrOpts opts)
        {
            PlayerAttributes attributes = new PlayerAttributes();
            attributes.isKeeper = PlayerData.IsGoalKeeper(playerID);
            attributes.desc = PlayerData.GetDescription(playerID);
            int count = attributes.isKeeper ? allAttributesKeeper.Count : allAttributesOutfield.Count;
            attributes.attrs = new double[count];
            attributes.attrsDisplay = new int[count];

            int rating = opts.matchdayrating ? Player.GetMatchDayRating(playerID, opts.date) : Player.GetRating(playerID, opts.date);
            double level = 1 + rating * (MAX_ATTRIBUTE - 1) / 99.0;
            int position = PlayerData.GetPosition(playerID);
            int line = (position & Constants.CONST_POSITION_MASK_FWD) != 0 ? 2 : ((position & Constants.CONST_POSITION_MASK_MID) != 0 ? 1 : 0);

            TrainingPlayer training = null;
            if (Game.instance.g_TrainingPlayer != null)
            {
                Game.instance.g_TrainingPlayer.TryGetValue(playerID, out training);
            }

            for (int i = 0; i < count; i++)
            {
                int emphasis = attributes.isKeeper ? keeperEmphasis[i] : outfieldEmphasis[i, line];
                int lean = (playerID * 31 + i * 17) % 5 - 2;
                double value = level + emphasis + lean;
                if (training != null)
                {
                    if (opts.playertrainingon && training.attributeAlterations != null && i < training.attributeAlterations.Length)
                        value += training.attributeAlterations[i];
                    if (opts.youthBoosts && training.youthAcademyBoosts != null && i < training.youthAcademyBoosts.Length)
                        value += training.youthAcademyBoosts[i];
                }
                value = Math.Max(1, Math.Min(MAX_ATTRIBUTE, value));
                attributes.attrs[i] = opts.donotround ? value : Math.Round(value);
                attributes.attrsDisplay[i] = (int)Math.Round(value);
            }

            int[] display = attributes.attrsDisplay;
            attributes.groupedAttrs = new int[9];
            attributes.groupedAttrs[0] = rating;
            if (attributes.isKeeper)
            {
                attributes.groupedAttrs[1] = ToRatingScale(display[10], display[12], display[13], display[14], display[15]);
                attributes.groupedAttrs[2] = ToRatingScale(display[11], display[1], display[4]);
                attributes.groupedAttrs[3] = display[14];
                attributes.groupedAttrs[4] = display[11];
                attributes.groupedAttrs[5] = display[13];
                attributes.groupedAttrs[6] = display[6];
                attributes.groupedAttrs[7] = -1;
                attributes.groupedAttrs[8] = -1;
            }
            else
            {
                attributes.groupedAttrs[1] = ToRatingScale(display[10], display[11], display[12], display[0], display[2]);
                attributes.groupedAttrs[2] = ToRatingScale(display[15], display[16], display[14], display[13], display[21]);
                attributes.groupedAttrs[3] = display[11];
                attributes.groupedAttrs[4] = (display[15] + display[17] + 1) / 2;
                attributes.groupedAttrs[5] = display[21];
                attributes.groupedAttrs[6] = display[16];
                attributes.groupedAttrs[7] = display[5];
                attributes.groupedAttrs[8] = display[4];
            }
            return attributes;
        }

        /// <summary>
        /// The mean of the attributes on the rating scale (1-99).
        /// </summary>
        static int ToRatingScale(params int[] values)
        {
            double sum = 0;
            foreach (int value in values)
                sum += value;
            return (int)Math.Round(1 + (sum / values.Length - 1) * 98 / (MAX_ATTRIBUTE - 1));
        }

        public static string attributeIdToFullName(int attributeID, bool isKeeper)
        {
            return Translation.GetText("attr-" + (isKeeper ? keeperNames[attributeID] : outfieldNames[attributeID]));
        }

        /// <summary>
        /// Red for a poor value, through orange and yellow, to green for a good one.
        /// </summary>
        public static Color getAttributeValueColour(int value)
        {
            if (value <= 0)
                return Color.grey;
            if (value < 8)
                return Color.red;
            if (value < 12)
                return Helpers.HexToColour("FF6200FF");
            if (value < 16)
                return Color.yellow;
            return Color.green;
        }
    }
}
