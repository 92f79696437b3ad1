namespace cyberio
{
	/// <summary>
	/// Why a player runs independently of the team AI (cPlayer.setIndependent).
	/// </summary>
	public enum indyTypes
	{
		DIVING,
		SLIDING,
		CURSOR,
		CONTROLLED,
		TUTORIAL
	}
}
