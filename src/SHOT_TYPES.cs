namespace cyberio
{
	/// <summary>
	/// Kinds of shot chosen by the shot decision.
	/// </summary>
	public class SHOT_TYPES
	{
		public const int STRIKE = 0;
		public const int ONE_TOUCH_1F = 1;
		public const int ONE_TOUCH_2F = 2;
		public const int ONE_TOUCH_3F = 3;
		public const int ONE_TOUCH_HEADER = 4;
		public const int VOLLEY_CEF = 5;
	}
}
