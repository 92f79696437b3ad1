/*
 * Pairs a fixture with a date and an association ID. The parameterless constructor sets MinValue,
 * zero and a new Fixture, so fixture starts non-null; the other constructor stores the given
 * fixture reference as is.
 */
using System;



#pragma warning restore 168
#pragma warning restore 219

namespace cyberio
{
	public class ManagedFixture
	{
		public DateTime date;
		public int associationid;
		public Fixture fixture;

		public ManagedFixture()
		{
			this.date = DateTime.MinValue;
			this.associationid = 0;
			this.fixture = new Fixture();
		}

		public ManagedFixture(DateTime date, int assoc, Fixture fixture)
		{
			this.date = date;
			this.associationid = assoc;
			this.fixture = fixture;
		}
	};
}
