/*
 * Camera modes, numbered from STATIC as 0 up to TV as 8.
 */
namespace cyberio
{
    public enum CameraBehaviour
    {
        STATIC,
        FOLLOW,
        CORNER,
        GOAL_KICK,
        FREE_KICK,
        PENALTY,
        THROW_IN,
        SHOT,
        TV
    }
}
