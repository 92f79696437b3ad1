namespace cyberio
{
	/// <summary>
	/// Kinds of challenge checked for a foul (cReferee.checkForFoul).
	/// </summary>
	public enum tackleTypes
	{
		TACKLE,
		SLIDE,
		FIFTY_FIFTY
	}
}
