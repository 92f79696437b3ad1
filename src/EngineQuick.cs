using System;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// The quick simulation of a fixture, for the matches that are not played in the match engine,
	/// and the fixture checks made before and after a match is played.
	/// </summary>
	public class EngineQuick
	{
		// Goals a match brings on average, shared out by the sides' strength; the home side plays
		// a little above its strength.
		const double GOALS_PER_MATCH = 2.6;
		const double HOME_ADVANTAGE = 1.05;
		const int MATCH_MINUTES = 90;
		const int MAX_SUBS = 3;

		/// <summary>
		/// Plays the fixture between the two sides that Game.PreFixture loaded into Game.g_tm
		/// (home 0, away 1) with the game's seeded Random, and writes into the fixture what the
		/// match engine's result would (Game.SaveFixtureFromSE): score, possession, shots and
		/// corners, scorers and assists, cards, injuries, substitutions, the line-ups with their
		/// minutes and performances, formations, a shoot-out where the tie needs a winner, and
		/// the man of the match. Game.PostFixture then reads them.
		/// </summary>
		public static void PlayFixture(Fixture fixture)
		{
			Game game = Game.instance;
			RNG random = game.Random;
			Team[] teams = { game.g_tm[0], game.g_tm[1] };
			double[] strength = { Math.Max(1, GetLineupStrength(teams[0])) * HOME_ADVANTAGE, Math.Max(1, GetLineupStrength(teams[1])) };

			// The stronger side takes the larger share of the goals, shots and the ball: the share
			// goes with the fourth power of the strengths, so sides 10% apart share 59 to 41.
			double share = Math.Pow(strength[0], 4) / (Math.Pow(strength[0], 4) + Math.Pow(strength[1], 4));
			double[] shares = { share, 1 - share };

			fixture.goal.Clear();
			fixture.assist.Clear();
			fixture.yellow.Clear();
			fixture.red.Clear();
			fixture.injury.Clear();
			fixture.sub.Clear();

			// Who is on the pitch, by line-up slot, and when each one came on and went off.
			short[][] started = new short[2][];
			short[][] finished = new short[2][];
			int[] goals = new int[2];
			for (int side = 0; side < 2; side++)
			{
				started[side] = new short[Team.LINEUP_SIZE];
				finished[side] = new short[Team.LINEUP_SIZE];
				for (int slot = 0; slot < Team.LINEUP_SIZE; slot++)
				{
					bool starter = slot < Team.NUM_STARTERS && GetPlayer(teams[side], slot) != 0;
					started[side][slot] = (short)(starter ? 0 : -1);
					finished[side][slot] = (short)(starter ? MATCH_MINUTES : -1);
				}
			}

			for (int side = 0; side < 2; side++)
			{
				Team tm = teams[side];

				// Substitutions: outfield players of the bench come on for outfield starters.
				List<int> bench = new List<int>();
				for (int slot = Team.NUM_STARTERS; slot < Team.LINEUP_SIZE; slot++)
				{
					int playerID = GetPlayer(tm, slot);
					if (playerID != 0 && !PlayerData.IsGoalKeeper(playerID))
					{
						bench.Add(slot);
					}
				}
				int numSubs = Math.Min(bench.Count, random.GetRand(0, MAX_SUBS));
				for (int i = 0; i < numSubs; i++)
				{
					int off = PickOutfieldSlot(tm, started[side], finished[side], 1, 1, 1, -1);
					if (off == -1)
					{
						break;
					}
					int time = random.GetRand(46, 85);
					int on = bench[i];
					finished[side][off] = (short)time;
					started[side][on] = (short)time;
					finished[side][on] = MATCH_MINUTES;
					Sub sub = new Sub();
					sub.playeronid = GetPlayer(tm, on);
					sub.playeroffid = GetPlayer(tm, off);
					sub.time = time;
					fixture.sub.Add(sub);
				}

				// Injuries: about one match in eight for each side.
				if (random.GetRand(7) == 0)
				{
					int slot = PickOnPitchSlot(tm, started[side], finished[side], -1);
					if (slot != -1)
					{
						Injury injury = new Injury();
						injury.playerid = GetPlayer(tm, slot);
						injury.time = random.GetRand(Math.Max(1, (int)started[side][slot]), finished[side][slot]);
						// One of the injury types that have a name (text "injury-type-N").
						injury.type = random.GetRand(0, 3);
						int length = random.GetRand(3, 35);
						// The fitness facility shortens the injury, as for a match in the engine.
						switch (Facilities.GetFacilityLevel(64))
						{
							case 1:
								length -= length / 10;
								break;
							case 2:
								length -= length / 6;
								break;
							case 3:
								length -= length / 4;
								break;
						}
						injury.length = length;
						fixture.injury.Add(injury);
					}
				}

				// Cards: a booking or two a side, now and then a second booking or a straight red.
				int bookings = Poisson(random, 1.6);
				for (int i = 0; i < bookings; i++)
				{
					int slot = PickOnPitchSlot(tm, started[side], finished[side], -1);
					if (slot == -1)
					{
						break;
					}
					int playerID = GetPlayer(tm, slot);
					int time = random.GetRand(Math.Max(1, (int)started[side][slot]), finished[side][slot]);
					if (fixture.red.Exists(e => e.playerid == playerID))
					{
						continue;
					}
					GameEvent yellow = new GameEvent();
					yellow.playerid = playerID;
					yellow.time = time;
					fixture.yellow.Add(yellow);
					if (fixture.yellow.FindAll(e => e.playerid == playerID).Count == 2)
					{
						SendOff(fixture, finished[side], slot, playerID, Math.Max(time, fixture.yellow.Find(e => e.playerid == playerID).time));
					}
				}
				if (random.GetRand(24) == 0)
				{
					int slot = PickOnPitchSlot(tm, started[side], finished[side], -1);
					if (slot != -1)
					{
						SendOff(fixture, finished[side], slot, GetPlayer(tm, slot), random.GetRand(Math.Max(1, (int)started[side][slot]), finished[side][slot]));
					}
				}
			}

			// Goals: the scorers are mostly forwards and midfielders on the pitch at the time; most
			// goals have an assist.
			for (int side = 0; side < 2; side++)
			{
				Team tm = teams[side];
				goals[side] = Math.Min(Poisson(random, GOALS_PER_MATCH * shares[side]), 9);
				for (int i = 0; i < goals[side]; i++)
				{
					int time = random.GetRand(1, MATCH_MINUTES);
					int scorer = PickOutfieldSlotAt(tm, started[side], finished[side], time, 1, 3, 5, -1);
					if (scorer == -1)
					{
						goals[side] = i;
						break;
					}
					Goal goal = new Goal();
					goal.playerid = GetPlayer(tm, scorer);
					goal.time = time;
					goal.type = 0;
					fixture.goal.Add(goal);
					if (random.GetRand(9) < 7)
					{
						int assister = PickOutfieldSlotAt(tm, started[side], finished[side], time, 1, 3, 2, scorer);
						if (assister != -1)
						{
							Assist assist = new Assist();
							assist.playerid = GetPlayer(tm, assister);
							assist.time = time;
							assist.type = 0;
							fixture.assist.Add(assist);
						}
					}
				}
				fixture.score[side] = (byte)goals[side];
			}
			fixture.goal.Sort((a, b) => a.time.CompareTo(b.time));
			fixture.assist.Sort((a, b) => a.time.CompareTo(b.time));

			// The ball and the chances follow the strength; neither side has no possession, which
			// is how PostFixture tells a played fixture.
			byte homePossession = (byte)Math.Max(25, Math.Min(75, (int)Math.Round(share * 100 + random.GetRand(-5, 5))));
			fixture.possession[0] = homePossession;
			fixture.possession[1] = (byte)(100 - homePossession);
			for (int side = 0; side < 2; side++)
			{
				int onTarget = goals[side] + Poisson(random, 4 * shares[side]);
				fixture.shotsontarget[side] = (byte)Math.Min(onTarget, 255);
				fixture.shotsongoal[side] = (byte)Math.Min(onTarget + Poisson(random, 6 * shares[side]), 255);
				fixture.corners[side] = (byte)Math.Min(Poisson(random, 10 * shares[side]), 255);

				Formation formation = new Formation();
				formation.formationid = teams[side].formationid;
				formation.clubid = teams[side].clubid;
				formation.time = 0;
				fixture.formation[side] = formation;
			}

			// A tie that must have a winner goes to penalties when level, as in the engine.
			fixture.pen[0] = -1;
			fixture.pen[1] = -1;
			if (fixture.score[0] == fixture.score[1] && PenaltiesOnADraw(fixture))
			{
				ShootOut(fixture, random);
			}
			else if (fixture.competitiontype == Constants.CONST_LTYPE_CONTINENTAL && IsContinentalSecondLeg(fixture).penaltiesRequired)
			{
				ShootOut(fixture, random);
			}

			// The line-ups with their minutes and performances.
			for (int side = 0; side < 2; side++)
			{
				Team tm = teams[side];
				int[] playerIDs = side == 0 ? fixture.tm1_playerid : fixture.tm2_playerid;
				byte[] performance = side == 0 ? fixture.tm1_performance : fixture.tm2_performance;
				short[] timeStarted = side == 0 ? fixture.tm1_timestarted : fixture.tm2_timestarted;
				short[] timeFinished = side == 0 ? fixture.tm1_timefinished : fixture.tm2_timefinished;
				int result = Math.Sign(goals[side] - goals[1 - side]);
				for (int slot = 0; slot < Team.LINEUP_SIZE && slot < playerIDs.Length; slot++)
				{
					int playerID = GetPlayer(tm, slot);
					playerIDs[slot] = playerID;
					timeStarted[slot] = started[side][slot];
					timeFinished[slot] = finished[side][slot];
					if (playerID == 0 || started[side][slot] == -1)
					{
						performance[slot] = 0;
						continue;
					}
					// From 6: the result, goals and assists, a booking or a red card, and a roll.
					int perf = 6 + result + random.GetRand(-1, 1);
					perf += 2 * fixture.goal.FindAll(g => g.playerid == playerID).Count;
					perf += fixture.assist.FindAll(a => a.playerid == playerID).Count;
					perf -= fixture.yellow.Exists(e => e.playerid == playerID) ? 1 : 0;
					perf -= fixture.red.Exists(e => e.playerid == playerID) ? 3 : 0;
					performance[slot] = (byte)Math.Max(1, Math.Min(10, perf));
				}
			}

			fixture.manofmatch = Game.FindSeMoM(fixture);
		}

		/// <summary>
		/// What the starters bring: the sum of their matchday ratings.
		/// </summary>
		static int GetLineupStrength(Team tm)
		{
			int total = 0;
			for (int slot = 0; slot < Team.NUM_STARTERS; slot++)
			{
				int playerID = GetPlayer(tm, slot);
				if (playerID != 0)
				{
					total += Player.GetMatchDayRating(playerID);
				}
			}
			return total;
		}

		static int GetPlayer(Team tm, int slot)
		{
			return tm.lineup != null && slot < tm.lineup.Length ? tm.lineup[slot] : 0;
		}

		static void SendOff(Fixture fixture, short[] finished, int slot, int playerID, int time)
		{
			GameEvent red = new GameEvent();
			red.playerid = playerID;
			red.time = time;
			fixture.red.Add(red);
			finished[slot] = (short)Math.Min(finished[slot], time);
		}

		/// <summary>
		/// Whether a level score goes to penalties: cup ties, a continental final, and the
		/// play-off ties the engine would settle (LoadFixtureToSE).
		/// </summary>
		static bool PenaltiesOnADraw(Fixture fixture)
		{
			switch (fixture.competitiontype)
			{
				case Constants.CONST_LTYPE_CUP:
					return true;
				case Constants.CONST_LTYPE_CONTINENTAL:
					return IsContinentalFinal(fixture);
				case Constants.CONST_LTYPE_PROMOTION_PLAYOFF_SEMI:
				case Constants.CONST_LTYPE_RELEGATION_PLAYOFF_SEMI:
					List<Fixture> played = fixture.competitiontype == Constants.CONST_LTYPE_PROMOTION_PLAYOFF_SEMI
						? Game.instance.g_season.Schedule.GetPromotionPlayoffPlayedLegs(fixture.competitionid, fixture.clubid[0])
						: Game.instance.g_season.Schedule.GetRelegationPlayoffPlayedLegs(fixture.competitionid, fixture.clubid[0]);
					return played.Count != 1;
			}
			return false;
		}

		/// <summary>
		/// Five kicks each, then one each until one side misses; three kicks in four go in.
		/// </summary>
		static void ShootOut(Fixture fixture, RNG random)
		{
			int[] scored = new int[2];
			int kicks = 0;
			while (kicks < 5 || scored[0] == scored[1])
			{
				for (int side = 0; side < 2; side++)
				{
					if (random.GetRand(3) != 0)
					{
						scored[side]++;
					}
				}
				kicks++;
			}
			fixture.pen[0] = (byte)scored[0];
			fixture.pen[1] = (byte)scored[1];
		}

		/// <summary>
		/// A line-up slot on the pitch at the time (-1 for any time) and not excluded, drawn with
		/// the weights of its player's line (defender, midfielder, forward); keepers are never
		/// drawn. -1 when there is none.
		/// </summary>
		static int PickOutfieldSlotAt(Team tm, short[] started, short[] finished, int time, int defWeight, int midWeight, int fwdWeight, int exclude)
		{
			List<int> slots = new List<int>();
			List<int> weights = new List<int>();
			int total = 0;
			for (int slot = 0; slot < Team.LINEUP_SIZE; slot++)
			{
				int playerID = GetPlayer(tm, slot);
				if (playerID == 0 || slot == exclude || started[slot] == -1 || PlayerData.IsGoalKeeper(playerID))
				{
					continue;
				}
				if (time != -1 && (time < started[slot] || time > finished[slot]))
				{
					continue;
				}
				if (time == -1 && (started[slot] != 0 || finished[slot] != MATCH_MINUTES))
				{
					continue;
				}
				int position = PlayerData.GetPosition(playerID);
				int weight = (position & Constants.CONST_POSITION_MASK_FWD) != 0 ? fwdWeight : ((position & Constants.CONST_POSITION_MASK_MID) != 0 ? midWeight : defWeight);
				slots.Add(slot);
				weights.Add(weight);
				total += weight;
			}
			if (total == 0)
			{
				return -1;
			}
			int roll = Game.instance.Random.GetRand(total);
			for (int i = 0; i < slots.Count; i++)
			{
				roll -= weights[i];
				if (roll < 0)
				{
					return slots[i];
				}
			}
			return slots[slots.Count - 1];
		}

		/// <summary>
		/// An outfield starter who plays the whole match so far (not yet subbed or sent off).
		/// </summary>
		static int PickOutfieldSlot(Team tm, short[] started, short[] finished, int defWeight, int midWeight, int fwdWeight, int exclude)
		{
			return PickOutfieldSlotAt(tm, started, finished, -1, defWeight, midWeight, fwdWeight, exclude);
		}

		/// <summary>
		/// Any player who takes part, keepers included.
		/// </summary>
		static int PickOnPitchSlot(Team tm, short[] started, short[] finished, int exclude)
		{
			List<int> slots = new List<int>();
			for (int slot = 0; slot < Team.LINEUP_SIZE; slot++)
			{
				if (GetPlayer(tm, slot) != 0 && slot != exclude && started[slot] != -1 && finished[slot] > started[slot])
				{
					slots.Add(slot);
				}
			}
			return slots.Count == 0 ? -1 : slots[Game.instance.Random.GetRand(slots.Count)];
		}

		/// <summary>
		/// A count drawn from the Poisson distribution with the given mean.
		/// </summary>
		static int Poisson(RNG random, double mean)
		{
			double limit = Math.Exp(-mean);
			double product = 1;
			int count = -1;
			do
			{
				count++;
				product *= random.GetRand(100000) / 100000.0;
			} while (product > limit && count < 30);
			return count;
		}

		/// <summary>
		/// Whether a continental fixture is its competition's final: the knockout round of a
		/// single match.
		/// </summary>
		public static bool IsContinentalFinal(Fixture fixture)
		{
			ContinentalComp comp;
			if (fixture.competitiontype != Constants.CONST_LTYPE_CONTINENTAL || !Game.instance.g_continentalCompetitions.TryGetValue(fixture.competitionid, out comp) || comp.cup == null)
			{
				return false;
			}
			Turn turn = comp.cup.Turn.Find(t => t.Fixture.Contains(fixture));
			return turn != null && turn.NumFixtures == 1;
		}

		/// <summary>
		/// A continental knockout fixture is a second leg when the same two clubs met the other
		/// way round in an earlier round of the same tie (the qualifiers or the knockout cup);
		/// penalties are needed when a played second leg leaves the aggregate level.
		/// </summary>
		public static ContinentalSecondLegDetails IsContinentalSecondLeg(Fixture fixture)
		{
			ContinentalSecondLegDetails details = new ContinentalSecondLegDetails();
			ContinentalComp comp;
			if (fixture.competitiontype != Constants.CONST_LTYPE_CONTINENTAL || !Game.instance.g_continentalCompetitions.TryGetValue(fixture.competitionid, out comp))
			{
				return details;
			}
			foreach (Cup cup in new Cup[] { comp.qualifiers, comp.cup })
			{
				if (cup == null || !cup.Turn.Exists(t => t.Fixture.Contains(fixture)))
				{
					continue;
				}
				foreach (Turn turn in cup.Turn)
				{
					foreach (Fixture other in turn.Fixture)
					{
						if (other != fixture && other.Time < fixture.Time && other.clubid[0] == fixture.clubid[1] && other.clubid[1] == fixture.clubid[0])
						{
							details.isSecondLeg = true;
							details.firstLegFix = other;
						}
					}
				}
			}
			if (details.isSecondLeg && fixture.possession[0] != 0)
			{
				details.penaltiesRequired = details.firstLegFix.score[0] + fixture.score[1] == details.firstLegFix.score[1] + fixture.score[0];
			}
			return details;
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
