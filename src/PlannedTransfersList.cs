/*
 * Declares the PlannedTransfersList type, which has no fields or methods.
 */
namespace cyberio
{
    public class PlannedTransfersList
    {
    }
}
