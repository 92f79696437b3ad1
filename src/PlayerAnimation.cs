namespace cyberio
{
	/// <summary>
	/// One-off animations the engine asks a player model to play (cPlayerAnimation, cMatch.AddPlayerAnimation).
	/// </summary>
	public enum PlayerAnimation
	{
		PASS,
		SHOOT,
		HEADER,
		CHEST,
		CONTROL,
		KEEPER_KICK,
		THROW_IN,
		TACKLE,
		SLIDE_TACKLE,
		FOULED,
		FALL_OVER,
		GET_UPSET,
		DIVE_LOW,
		DIVE_MID,
		DIVE_HIGH,
		CATCH_LOW,
		CATCH_MID,
		CATCH_HIGH,
		GET_UP_KEEPER
	}
}
