/*
 * Data types for random events. A response holds a text string ID and a list of effect values. A
 * reaction holds a type, the player IDs involved, and two extra-info objects that default to null.
 * Both constructors store the given lists by reference, so later changes to a caller's list show
 * through.
 */
using System.Collections.Generic;


#pragma warning disable 168
#pragma warning restore 219

namespace cyberio
{
    // One response parameter plus modifications.
    public class RandEvResponse
    {
        public string stringID;
        public List<int> effect;

        // Base constructor.
        public RandEvResponse(string stringID, List<int> effect)
        {
            this.stringID = stringID;
            this.effect = effect;
        }
    };

    public class RandEvReactionExInfo
    {

    };

    public class RandEvReaction
    {
        public int type;
        public List<int> playerIDs;

        public RandEvReactionExInfo exInfo1;
        public RandEvReactionExInfo exInfo2;

        public RandEvReaction(
            int type,
            List<int> playerIDs,
            RandEvReactionExInfo exInfo1 = null,
            RandEvReactionExInfo exInfo2 = null)
        {
            this.type = type;
            this.playerIDs = playerIDs;
            
            this.exInfo1 = exInfo1;
            this.exInfo2 = exInfo2;
        }
    };
}
