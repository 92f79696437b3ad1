/*
 * Serializable holder pairing a list of float prices with one currency code.
 */
using System;
using System.Collections.Generic;

namespace cyberio
{
    [Serializable]
    public class ShopPricesData
    {
        public List<float> prices;
        public string currencyCode;
    }
}
