using System;

namespace cyberio
{
    public class StadiumType
    {
        /// <summary>
        /// Passed to Shop.AverageTeamRatingForShopPrices (Game.GetCashAmount); the value is not in src.
        /// </summary>
        public static int RATED_15_20 { get { throw new NotImplementedException(); } }
    }
}
