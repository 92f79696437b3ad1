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

        public static StadiumBuilding GetFallbackStadium(short clubID) {
            throw new NotImplementedException();
        }

        public static int GetStadiumPieceCapacity(int level, int pieceLocation) {
            throw new NotImplementedException();
        }

        public static int GetStadiumPieceBuildDays(int level, int pieceLocation) {
            throw new NotImplementedException();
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
