/*
 * Per-player match records, a tactics snapshot and a player/time pair. cMatch writes the
 * cSquadPlayer times and injuries as cards and injuries happen. It keeps a list of cTactics for
 * each side, and queued ones stay flagged pending until a stoppage carries them out.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace cyberio
{
	public class cSquadPlayer
	{
		/// <summary>
		/// Times here are engine sim seconds, and -1 means not yet; cMatch.cardDecision sends a
		/// player off only while sentOffTime is still below 0.
		/// </summary>
		public float sentOffTime = -1;		// time of send off
		public float offInjuredTime = -1;	// time when player went off injured
		public float subbedOnTime = -1;
		public float subbedOffTime = -1;
		public List<float> ycTimes = new List<float>();
		public List<float> warningTimes = new List<float>();	// times of warnings from fouls
		// injuries suffered
		public List<cInjuryData> injuries = new List<cInjuryData>();
	}

	public class cInjuryData
	{
		public float t;			// time
		public int inj;			// type
		public float injLen;
	}

	public class cTactics
	{
		public cInstructions inst;
		public int[] lineUp;
		public float time;
		public bool pending;

		public cTactics( bool cleanCopy ) {
			if ( lineUp == null )
			{
				if (Game.isInternational)
				{
					lineUp = new int[24];
				}
				else
				{
					lineUp = new int[18];
				}
			}

			this.inst = new cInstructions();
		}
		
		/// <summary>
		/// A null lineUp becomes a zeroed array of 24 places in international games and 18
		/// otherwise.
		/// </summary>
		public cTactics(
				float time = 0,
				cInstructions inst = null,
				int[] lineUp = null,
				bool pending = false
			) {
			if ( lineUp == null )
			{
				if (Game.isInternational)
				{
					lineUp = new int[24];
				}
				else
				{
					lineUp = new int[18];
				}
			}
			
			this.inst = inst;
			this.lineUp = lineUp;
			this.time = time;
			this.pending = pending;
			
		}
		
	}

	//used for storing a player number with a time
	public class cPlayerTime
	{
		public float time;
		public int playerNum;

		public cPlayerTime( int playerNum, float time) 
		{
			this.playerNum = playerNum;
			this.time = time;
		}
	}
}
