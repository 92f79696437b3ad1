/*
 * Restores game state from a save by reading values one after another from a shared reader into
 * the Game object and static Tutorial fields, with LoadDataForVersion stepping through versions
 * via SelectLoadForVersion.
 */
using UnityEngine;
using System;
using cyberio;

namespace cyberio {
	public class VersionController {

		Game data;
		ES2Reader reader;

		public VersionController(Game GameData, ES2Reader SaveReader) {
			data = GameData;
			reader = SaveReader;
		}

		public void LoadDataForVersion(int saveVersion) {
            // The loop runs every step from 1 to 5 whatever saveVersion holds; steps 2 to 5 match
            // no branch and do nothing.
            for (int i = 1; i <= 5; i++) {
                SelectLoadForVersion(i);
            }

			// Are we trying to load an older version of the save?
			if (saveVersion < 5) {
			}
		}

		// LoadDataForVersion() sends the type of load based on the version of the current save file.
		public void SelectLoadForVersion(int version) {
			if (version == 1) {
                LoadForVersion1();
            }
		}

		/// <summary>
		/// Reads come from the reader in sequence, so this order must match the order the save was
		/// written.
		/// </summary>
		void LoadForVersion1() {
            data.g_ManagersOfTheMonth = reader.ReadDictionary<int, ManagerList>();
            data.g_TeamOfTheMonth = reader.ReadDictionary<int, BestTeamDictionary>();
            data.g_youthPlayersOfTheMonth = reader.ReadDictionary<int, BestPlayerDictionary>();
            data.g_playersOfTheMonth = reader.ReadDictionary<int, BestPlayerDictionary>();
            data.g_Scouts = reader.ReadDictionary<int, Scout>();
            data.ChosenCountries = reader.ReadList<int>();
            data.transferInstance = reader.Read<Transfers>();
            data.g_coachReports = reader.ReadDictionary<int, CoachReport>();
            data.jobApplicationManager = reader.Read<JobApplicationManager>();
            data.g_LeagueFinances = reader.ReadDictionary<int, LeagueFinances>();
            data.g_LeagueFinanceSchedule = reader.ReadDictionary<int, DateTime>();
            data.BalanceSheetTime = reader.Read<DateTime>();
            // Any exception here is swallowed, so g_matchday_nextfix stays as it was and reading
            // moves on to the tutorial values.
            try {
                // A true flag means no fixture follows, so the next fixture is set to null.
                bool majorFixtureSaved = reader.Read<bool>();
                if (majorFixtureSaved) {
                    data.g_matchday_nextfix = null;
                } else {
                    data.g_matchday_nextfix = reader.Read<Fixture>();
                }
            } catch (Exception) {
            }
            data.tutorial = reader.Read<Tutorial>();
            // These are static, so they are shared by all Tutorial instances rather than stored on
            // data.tutorial.
            Tutorial.currentStage = reader.Read<Tutorial.Stage>();
            Tutorial.waitForScreen = reader.Read<bool>();
            Tutorial.screenIDForNextStage = reader.Read<int>();
        }
	}

}
