/*
 * Serializable holders for training results and youth-player needs. LastTrainingReport records
 * when training last ran and its drills, starting at DateTime.MinValue. It also keeps, per key,
 * lists of changes that each name a player, an attribute and its full change. RequiredYouthPlayer
 * describes a wanted youth player by position, potential and time.
 */
using System;
using System.Collections.Generic;

namespace cyberio
{
	[System.Serializable]
	public class TrainingPlayer
	{
		public int[] attributeAlterations;

		public int[] youthAcademyBoosts;
	}

	[System.Serializable]
	public class PlayerTrainingAttributeReport
	{
		public int playerId;
		public int attributeId;
		public int fullAttributeChange;
	}

	[System.Serializable]
	public class PlayerTrainingAttributeReportList
	{
		public List<PlayerTrainingAttributeReport> list = new List<PlayerTrainingAttributeReport>();
	}

	// Attribute changes for a training session.
	[System.Serializable]
	public class LastTrainingReport
	{
		public System.DateTime lastTrainingRun = System.DateTime.MinValue;
		public int[] lastTrainingDrills;
		public Dictionary<int, PlayerTrainingAttributeReportList> lastAttributeChanges = new Dictionary<int, PlayerTrainingAttributeReportList>();		
	}

	[System.Serializable]
	public class RequiredYouthPlayer
	{
		public int position;
		public int potential;
		public System.DateTime time;
		public bool isDesperate;
	};
}
