using System;
using System.Collections.Generic;

namespace cyberio {
    public partial class StadiumStaticData {
        public enum ROOF_TYPES {
            NONE,
            STANDARD
        }

        /// <summary>
        /// Stadium layouts by club data ID; a club without one gets GetFallbackStadium. The
        /// entries are not in src.
        /// </summary>
        public static Dictionary<int, StadiumBuilding> ALL_STADIUMS = new Dictionary<int, StadiumBuilding>();

        /// <summary>
        /// A layout from the size of the club's stadium: the four stands (even pieces) at one
        /// level for each 6,000 seats, 1 to Stadium.MAX_STAND_LEVEL, the ends behind the goals
        /// (2 and 6) a level lower; no corners; a roof on stands of level 4 and up.
        /// </summary>
        public static StadiumBuilding GetFallbackStadium(short clubID) {
            int size = StadiumData.GetSize(Club.GetStadiumDataID(clubID));
            int sideLevel = Math.Max(1, Math.Min(Stadium.MAX_STAND_LEVEL, (int)Math.Round(size / 6000.0)));
            int endLevel = Math.Max(1, sideLevel - 1);
            byte[] stands = new byte[8];
            byte[] roof = new byte[8];
            for (int i = 0; i < 8; i += 2) {
                stands[i] = (byte)(i == 2 || i == 6 ? endLevel : sideLevel);
                roof[i] = (byte)(stands[i] >= 4 ? ROOF_TYPES.STANDARD : ROOF_TYPES.NONE);
            }
            return new StadiumBuilding(stands, roof);
        }

        /// <summary>
        /// Seats of a piece at each level (0 none, up to Stadium.MAX_STAND_LEVEL): a corner, a goal
        /// end (locations 2 and 6), a side stand (0 and 4).
        /// </summary>
        public static readonly StadiumCapacities[] CAPACITIES = {
            new StadiumCapacities(0, 0, 0),
            new StadiumCapacities(500, 1500, 1500),
            new StadiumCapacities(1000, 3000, 3000),
            new StadiumCapacities(1500, 4500, 4500),
            new StadiumCapacities(2000, 6000, 6000),
            new StadiumCapacities(2500, 7500, 7500),
            new StadiumCapacities(3000, 9000, 9000),
            new StadiumCapacities(3500, 10500, 10500),
            new StadiumCapacities(4000, 12000, 12000)
        };

        /// <summary>
        /// Days it takes to build a piece up to each level, by kind as in CAPACITIES.
        /// </summary>
        public static readonly StadiumBuildTimes[] BUILD_TIMES = {
            new StadiumBuildTimes(0, 0, 0),
            new StadiumBuildTimes(14, 21, 28),
            new StadiumBuildTimes(21, 28, 35),
            new StadiumBuildTimes(28, 35, 42),
            new StadiumBuildTimes(35, 42, 49),
            new StadiumBuildTimes(42, 49, 56),
            new StadiumBuildTimes(49, 56, 63),
            new StadiumBuildTimes(56, 63, 70),
            new StadiumBuildTimes(63, 70, 77)
        };

        public static int GetStadiumPieceCapacity(int level, int pieceLocation) {
            StadiumCapacities capacities = CAPACITIES[Math.Max(0, Math.Min(Stadium.MAX_STAND_LEVEL, level))];
            if (pieceLocation % 2 != 0) {
                return capacities.cornerAmount;
            }
            return pieceLocation % 4 == 0 ? capacities.standAmount : capacities.goalAmount;
        }

        public static int GetStadiumPieceBuildDays(int level, int pieceLocation) {
            StadiumBuildTimes times = BUILD_TIMES[Math.Max(0, Math.Min(Stadium.MAX_STAND_LEVEL, level))];
            if (pieceLocation % 2 != 0) {
                return times.cornerDays;
            }
            return pieceLocation % 4 == 0 ? times.standDays : times.goalDays;
        }

        /// <summary>
        /// Byte arrays for stands and roof, kept by reference as they are passed in.
        /// </summary>
        public class StadiumBuilding {
            public byte[] stands;
            public byte[] roof;

            public StadiumBuilding(byte[] s, byte[] r) {
                this.stands = s;
                this.roof = r;
            }
        }

        /// <summary>
        /// Capacity for each kind of stand: corner, goal end and side stand.
        /// </summary>
        public class StadiumCapacities {
            public int cornerAmount;
            public int goalAmount;
            public int standAmount;

            public StadiumCapacities(int corner, int goal, int stand) {
                this.cornerAmount = corner;
                this.goalAmount = goal;
                this.standAmount = stand;
            }
        }

        /// <summary>
        /// Build times in days for each kind of stand.
        /// </summary>
        public class StadiumBuildTimes {
            public int cornerDays;
            public int goalDays;
            public int standDays;

            public StadiumBuildTimes(int corner, int goal, int stand) {
                this.cornerDays = corner;
                this.goalDays = goal;
                this.standDays = stand;
            }
        }
    }
}
