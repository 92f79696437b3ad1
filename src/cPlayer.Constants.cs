namespace cyberio
{
	public partial class cPlayer
	{
		// updateForm types: an event counts toward the form of the player type it belongs to
		// (getPlayerType: 1 keeper, 2 defender, 3 midfield, 4 forward; passes use 3).
		public const int FORM_SHOOT = (int)cSoccerEngine.formPlayerTypes.forward;
		public const int FORM_TACKLE = (int)cSoccerEngine.formPlayerTypes.defender;

		// move() transition that takes exactly the given time (0 teleports, 1 moves at a speed).
		public const int MODE_LINEAR = (int)cSoccerEngine.runTypes.TIME;

		// shoot() specialType values: 1 open play, 2 free kick, 3 penalty.
		public const int SHOT_FREEKICK = (int)cSoccerEngine.specialShotTypes.FREE_KICK;
		public const int SHOT_PENALTY = (int)cSoccerEngine.specialShotTypes.PEN;
		// The volley shot type that selectShotType picks.
		public const int SHOT_VOLLEY = SHOT_TYPES.VOLLEY_CEF;

		public const string TEAM_AWAY = "away";
	}
}
