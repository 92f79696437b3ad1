using System;
using System.Collections.Generic;

namespace cyberio
{
    public class AttributesFunctions
    {
        public static string GetAttributeName(int attributeID, bool isKeeper)
        {
            throw new NotImplementedException();
        }

        public static List<int> GetAllAttrributesOfType(int attributeType, bool isKeeper)
        {
            throw new NotImplementedException();
        }

        public static int[] GetTechnicalAttributesDisplayOrder(bool isKeeper)
        {
            throw new NotImplementedException();
        }

        public static int[] GetPhysicalAttributesDisplayOrder(bool isKeeper)
        {
            throw new NotImplementedException();
        }

        public static int[] GetMentalAttributesDisplayOrder(bool isKeeper)
        {
            throw new NotImplementedException();
        }

        // Shown in place of an attribute value that is hidden.
        public static string GetHiddenAttributeDisplayString()
        {
            throw new NotImplementedException();
        }
    }
}
