/*
 * Stages of a continental competition, from NotInitialised as 0 to AwaitingCupDraw as 4.
 */
namespace cyberio
{
    public enum ContinentalCompStatus
    {
        NotInitialised,
        GroupStage,
        GroupStageComplete,
        AwaitingPlayoffDraw,
        AwaitingCupDraw
    }
}
