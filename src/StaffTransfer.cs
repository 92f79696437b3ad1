/*
 * Holds one staff move between two clubs as plain fields.
 */
namespace cyberio {
	public class StaffTransfer {

		public int ClubIDFrom;
		public int ClubIDTo;
		public bool Processed;
		public int PlayerID;
	}
}
