using System;

namespace cyberio
{
	/// <summary>
	/// Fixture checks made before and after a match is played.
	/// </summary>
	public class EngineQuick
	{
		public static bool IsContinentalFinal(Fixture fixture)
		{
			throw new NotImplementedException();
		}

		public static ContinentalSecondLegDetails IsContinentalSecondLeg(Fixture fixture)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Whether a continental fixture is a second leg, its first leg (null if none) and whether
		/// a level tie goes to penalties.
		/// </summary>
		public class ContinentalSecondLegDetails
		{
			public bool isSecondLeg;
			public Fixture firstLegFix;
			public bool penaltiesRequired;
		}
	}
}
