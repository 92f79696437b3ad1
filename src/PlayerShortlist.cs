/*
 * Declares the PlayerShortlist type, which holds no data and no behaviour.
 */
namespace cyberio
{
    public class PlayerShortlist
    {
    }
}
