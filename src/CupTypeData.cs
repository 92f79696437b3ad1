/*
 * Plain record of a cup's id string, rating and kind, as Constants.CUP_DATA_ID_MAP uses it.
 */
namespace cyberio
{
    public class CupTypeData
    {
        public string id;
        public int rating;
        public CupTypeID typeId;
    }
}
