/*
 * Holds one news feed entry's fields as plain public values, with no behaviour of its own.
 */
namespace cyberio
{
    // One entry of Game.NewsFeedData.
    public class NewsFeedItem
    {
        public int BoxType;
        public string Category;
        public string ImageURL;
        public int InfoDate;
        public string InfoMessage;
        public string InfoTitle;
        public string LinkURL;
        public string VideoImageURL;
    }
}
