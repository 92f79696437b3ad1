using System;

namespace cyberio
{
    public class FormationData
    {
        // The formations by id, eleven positions each; the table is not in src.
        public static FormationPosData[][] g_formations { get { throw new NotImplementedException(); } }

        // Filled by MakeGridPos: position bits by grid cell [y, x], and by position bit [bit, y, x].
        public static int[,] g_black_gridpos;
        public static byte[,,] Grid_outtapos_multi;

        public static void MakeGridPos()
        {
            throw new NotImplementedException();
        }

        public static string GetName(int formationID)
        {
            throw new NotImplementedException();
        }
    }
}
