/*
 * Integer codes for clock and simulation start and end, plus an end mark.
 */
namespace cyberio{
  public class periodVar
  {
    public const int CLOCK_START = 0;
    public const int CLOCK_END   = 1;
    
    public const int SIM_START   = 2;
    public const int SIM_END     = 3;
    public const int END_MARK    = 4;
  }
}
