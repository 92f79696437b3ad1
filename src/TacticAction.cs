/*
 * Holds one team's tactic: formation, player order, per-position instructions and roles, set-piece
 * takers and style settings. plyix gets 18 slots, or 23 when the parameterless constructor runs
 * with Game.isInternational set. The squadSize constructor sets its length directly in either
 * mode. plyrinst and playerRoles start with 11 entries.
 */
namespace cyberio
{
	public class TacticAction
	{
		public int formationid;

		// All a player's position index.
		public int[] plyix = new int[18];	

		// Player positions. Uses SE layout, i.e. 0 for goalkeeper, 1-4 for defenders, 
		// 5-8 midfielders and 9-10 forwards.
		public int[] plyrinst = new int[11]; 

		public int[] playerRoles = new int[11];

		public byte captain;

		public byte penaltytaker;

		public byte deadballtakerleft;
		public byte deadballtakerright;

		public byte cornertakerleft;
		public byte cornertakerright;

		public byte passingstyleid;

		#region advanced tactical settings

		public byte mentality;
		public byte tacklingstyle;

		public byte targetman;
		public byte playmaker;

		public byte pressingid;

		public byte tempoid;

		#endregion

		public byte attackingstyle;

		public bool counterattack;
		public bool menbehindball;
		public bool tightmarking;
		public bool playoffside;

		public bool useplaymaker;
		public bool usetargetman;

		public byte width;
		public byte backline;
		public byte creativity;

		public byte attforwards;
		public byte attmidfielders;
		public byte attwingers;

		public TacticAction()
		{
			if (Game.isInternational)
			{
				plyix = new int[23];
			}
		}

		public TacticAction(int squadSize)
		{
			plyix = new int[squadSize];
		}
	}
}
