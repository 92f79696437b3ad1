/*
 * Declares the callback type that receives a changed amount as a double.
 */
namespace cyberio
{
    public delegate void OnAmountChanged(double amount);
}
