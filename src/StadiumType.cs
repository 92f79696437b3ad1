namespace cyberio
{
    public class StadiumType
    {
        /// <summary>
        /// Passed to Shop.AverageTeamRatingForShopPrices (Game.GetCashAmount) as the number of
        /// players to average: that method's default of 15.
        /// </summary>
        public const int RATED_15_20 = 15;
    }
}
