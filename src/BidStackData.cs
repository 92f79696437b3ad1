using System;

namespace cyberio
{
    /// <summary>
    /// One advert in the ad server's reply (BidStackResonse.data).
    /// </summary>
    [Serializable]
    public class BidStackData
    {
        public string id;
        public string ad_url;
    }
}
