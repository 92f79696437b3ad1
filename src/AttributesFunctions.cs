/*
 * Maps a group code (0 technical, 1 physical, 2 mental) and a keeper flag to a fixed array of
 * attribute ids in display order, and turns an id into its full name through Attributes.
 * GetAllAttrributesOfType picks one of the three display-order getters by the code and copies its
 * result into a new List. Each getter returns one of six static arrays, chosen by the keeper flag.
 * The same id sits in different groups for keepers and outfielders, so the name lookup also takes
 * isKeeper.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace cyberio
{
    /// <summary>
    /// Names and groups of the attribute ids (Attributes): technical, physical and mental.
    /// </summary>
    public class AttributesFunctions
    {
        // attributeType of GetAllAttrributesOfType.
        const int TECHNICAL = 0;
        const int PHYSICAL = 1;
        const int MENTAL = 2;

        /// <summary>
        /// The three outfield arrays hold 12 + 5 + 11 = 28 ids, covering 0 to 27 once each; the
        /// keeper arrays hold 6 + 4 + 7 = 17 ids, covering 0 to 16.
        /// </summary>
        static readonly int[] technicalOutfield = { 21, 20, 18, 19, 16, 15, 17, 10, 11, 22, 23, 24 };
        static readonly int[] physicalOutfield = { 4, 26, 5, 6, 25 };
        static readonly int[] mentalOutfield = { 13, 7, 14, 12, 3, 1, 2, 0, 27, 9, 8 };
        static readonly int[] technicalKeeper = { 14, 12, 13, 10, 11, 16 };
        static readonly int[] physicalKeeper = { 7, 4, 5, 6 };
        static readonly int[] mentalKeeper = { 15, 3, 1, 2, 0, 9, 8 };

        public static string GetAttributeName(int attributeID, bool isKeeper)
        {
            return Attributes.attributeIdToFullName(attributeID, isKeeper);
        }

        public static List<int> GetAllAttrributesOfType(int attributeType, bool isKeeper)
        {
            switch (attributeType)
            {
                case TECHNICAL: return GetTechnicalAttributesDisplayOrder(isKeeper).ToList();
                case PHYSICAL: return GetPhysicalAttributesDisplayOrder(isKeeper).ToList();
                case MENTAL: return GetMentalAttributesDisplayOrder(isKeeper).ToList();
                // Any code other than 0 to 2 yields an empty list rather than throwing.
                default: return new List<int>();
            }
        }

        /// <summary>
        /// Returns the shared static array itself, so writing into it changes the order for every
        /// later call; GetAllAttrributesOfType copies it with ToList.
        /// </summary>
        public static int[] GetTechnicalAttributesDisplayOrder(bool isKeeper)
        {
            return isKeeper ? technicalKeeper : technicalOutfield;
        }

        public static int[] GetPhysicalAttributesDisplayOrder(bool isKeeper)
        {
            return isKeeper ? physicalKeeper : physicalOutfield;
        }

        public static int[] GetMentalAttributesDisplayOrder(bool isKeeper)
        {
            return isKeeper ? mentalKeeper : mentalOutfield;
        }

        // Shown in place of an attribute value that is hidden.
        public static string GetHiddenAttributeDisplayString()
        {
            return "??";
        }
    }
}
