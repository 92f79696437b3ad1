/*
 * Marked Serializable, so its two string fields are stored along with objects that hold it.
 */
using System;

namespace cyberio
{
    [Serializable]
    public class FacilityBenefit
    {
        // Translation keys.
        public string TemplateText;
        public string Beneficiary;
    }
}
