/*
 * Records one club facility upgrade: its type, the club, and its start and completion dates.
 */
using System;

namespace cyberio
{
	public class FacilityUpgrade
	{
		public int type;
		public short clubid;
		public DateTime startdate;
		public DateTime completiondate;
	}
}
