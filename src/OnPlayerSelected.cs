/*
 * Declares the callback type that receives the id of a selected player.
 */
namespace cyberio
{
    public delegate void OnPlayerSelected(int playerID);
}
