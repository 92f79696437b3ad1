using System;

namespace cyberio
{
	/// <summary>
	/// Save metadata.
	/// </summary>
	public class SaveMetadata
	{
		/// <summary>
		/// The name of the manager
		/// </summary>
		public string Name;
		
		/// <summary>
		/// The club badge
		/// </summary>
		public string ClubBadge;
		
		/// <summary>
		/// Date of the game
		/// </summary>
		public DateTime GameDate;
		
		/// <summary>
		/// Date the file was saved
		/// </summary>
		public DateTime SaveDate;
		
		/// <summary>
		/// The version of the game with which the save was created
		/// </summary>
		public string BuildVersion;

		/// <summary>
		/// The name of the file containing saved game data
		/// </summary>
		public string DataFileName;

		/// <summary>
		/// The balance of the club
		/// </summary>
		public int Balance;

		/// <summary>
		/// Short fields hold at most 32767.
		/// </summary>
		public short LeaguePosition;
		public short clubId;
	};
}
