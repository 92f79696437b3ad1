/*
 * Holds one side's tactical settings as plain byte, int and bool fields plus two eleven-slot
 * arrays. A caller can take a snapshot with copy and later test it against the live object with
 * equal. The pair works only while both methods cover the same set of fields: a field added to the
 * class but left out of either would not be carried by copy or not checked by equal. System.Linq
 * supplies the SequenceEqual that compares the arrays by content rather than by reference.
 */
using System.Linq;

namespace cyberio
{
	/// <summary>
	/// A team's match instructions, as set on the tactics screen and handed to the engine. The
	/// taker fields hold line-up indexes and the matching *id fields the player ids.
	/// </summary>
	public class cInstructions
	{
		public byte formationid;
		public byte captain;
		public int captainid;
		public byte penaltytaker;
		public int penaltytakerid;
		public byte deadballtakerleft;
		public int deadballtakerleftid;
		public byte deadballtakerright;
		public int deadballtakerrightid;
		public byte cornertakerleft;
		public int cornertakerleftid;
		public byte cornertakerright;
		public int cornertakerrightid;

		public byte passingstyleid;
		public byte mentality;
		public byte tacklingstyle;
		public byte pressingid;
		public byte tempoid;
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

		// One per outfield slot; callers reset them slot by slot, so they exist from the start.
		public int[] plyrinst = new int[11];
		public int[] playerRoles = new int[11];

		/// <summary>
		/// Zeroes the roles in place and leaves plyrinst and every other field as they are. Because
		/// it writes into the existing array, a snapshot taken earlier by copy keeps its own roles.
		/// </summary>
		public void ClearPlayerRoles()
		{
			for (int i = 0; i < playerRoles.Length; i++)
			{
				playerRoles[i] = 0;
			}
		}

		/// <summary>
		/// Makes this a snapshot of other: every value, with copies of the arrays.
		/// </summary>
		public void copy(cInstructions other)
		{
			formationid = other.formationid;
			captain = other.captain;
			captainid = other.captainid;
			penaltytaker = other.penaltytaker;
			penaltytakerid = other.penaltytakerid;
			deadballtakerleft = other.deadballtakerleft;
			deadballtakerleftid = other.deadballtakerleftid;
			deadballtakerright = other.deadballtakerright;
			deadballtakerrightid = other.deadballtakerrightid;
			cornertakerleft = other.cornertakerleft;
			cornertakerleftid = other.cornertakerleftid;
			cornertakerright = other.cornertakerright;
			cornertakerrightid = other.cornertakerrightid;
			passingstyleid = other.passingstyleid;
			mentality = other.mentality;
			tacklingstyle = other.tacklingstyle;
			pressingid = other.pressingid;
			tempoid = other.tempoid;
			attackingstyle = other.attackingstyle;
			counterattack = other.counterattack;
			menbehindball = other.menbehindball;
			tightmarking = other.tightmarking;
			playoffside = other.playoffside;
			useplaymaker = other.useplaymaker;
			usetargetman = other.usetargetman;
			width = other.width;
			backline = other.backline;
			creativity = other.creativity;
			attforwards = other.attforwards;
			attmidfielders = other.attmidfielders;
			attwingers = other.attwingers;
			// Clone gives this object arrays of its own, so later slot-by-slot changes to other's
			// plyrinst or playerRoles do not show through here. With a plain assignment the two
			// objects would share the arrays, and equal would then always find them the same.
			// Throws if other or either of its arrays is null.
			plyrinst = (int[])other.plyrinst.Clone();
			playerRoles = (int[])other.playerRoles.Clone();
		}

		/// <summary>
		/// True when other holds the same values as this, arrays compared element by element.
		/// </summary>
		public bool equal(cInstructions other)
		{
			// Stops at the first field that differs. The arrays are checked last, so the
			// element-by-element comparisons run only when every scalar matches. SequenceEqual
			// also needs the lengths to match, so arrays of different sizes count as different.
			return formationid == other.formationid
				&& captain == other.captain
				&& captainid == other.captainid
				&& penaltytaker == other.penaltytaker
				&& penaltytakerid == other.penaltytakerid
				&& deadballtakerleft == other.deadballtakerleft
				&& deadballtakerleftid == other.deadballtakerleftid
				&& deadballtakerright == other.deadballtakerright
				&& deadballtakerrightid == other.deadballtakerrightid
				&& cornertakerleft == other.cornertakerleft
				&& cornertakerleftid == other.cornertakerleftid
				&& cornertakerright == other.cornertakerright
				&& cornertakerrightid == other.cornertakerrightid
				&& passingstyleid == other.passingstyleid
				&& mentality == other.mentality
				&& tacklingstyle == other.tacklingstyle
				&& pressingid == other.pressingid
				&& tempoid == other.tempoid
				&& attackingstyle == other.attackingstyle
				&& counterattack == other.counterattack
				&& menbehindball == other.menbehindball
				&& tightmarking == other.tightmarking
				&& playoffside == other.playoffside
				&& useplaymaker == other.useplaymaker
				&& usetargetman == other.usetargetman
				&& width == other.width
				&& backline == other.backline
				&& creativity == other.creativity
				&& attforwards == other.attforwards
				&& attmidfielders == other.attmidfielders
				&& attwingers == other.attwingers
				&& plyrinst.SequenceEqual(other.plyrinst)
				&& playerRoles.SequenceEqual(other.playerRoles);
		}
	}
}
