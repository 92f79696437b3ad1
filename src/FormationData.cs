using System;
using System.Collections.Generic;

namespace cyberio
{
    public class FormationData
    {
        // The tactics pitch is a 7 by 9 grid (TacticsScreen numCols/numRows, PlayerProfileScreen
        // x_max/y_max). x 0 is the right touchline and 6 the left (TacticsScreen
        // SwitchPosXFormationData); y 0 is the keeper, 1-3 the back rows, 4-6 midfield and 7-8
        // the forwards.
        public const int GRID_WIDTH = 7;
        public const int GRID_HEIGHT = 9;

        // Names and cells of the formations, by id 0..27 (TacticsScreen formationCount). Each cell
        // list runs from the keeper forward, in the slot order of the line-up.
        static readonly string[] names = {
            "4-4-2", "4-3-3", "4-5-1", "3-5-2", "5-3-2", "4-2-3-1", "4-1-4-1", "4-4-1-1",
            "4-3-1-2", "4-4-2 Diamond", "4-3-2-1", "3-4-3", "3-4-1-2", "3-4-2-1", "5-4-1", "5-2-3",
            "4-2-4", "4-1-2-1-2", "4-2-2-2", "4-3-3 Defensive", "4-4-2 Wide Diamond", "3-4-3 Wing Backs",
            "3-4-3 Diamond", "4-2-3-1 Attacking", "4-4-2 Defensive", "3-5-2 Defensive", "5-4-1 Diamond", "4-3-3 Wide"
        };

        static readonly int[][] cells = {
            new[] { 3,0, 0,2, 2,2, 4,2, 6,2, 0,4, 2,4, 4,4, 6,4, 2,7, 4,7 },
            new[] { 3,0, 0,2, 2,2, 4,2, 6,2, 1,4, 3,4, 5,4, 0,7, 3,7, 6,7 },
            new[] { 3,0, 0,2, 2,2, 4,2, 6,2, 0,4, 1,4, 3,4, 5,4, 6,4, 3,7 },
            new[] { 3,0, 1,2, 3,2, 5,2, 0,4, 2,4, 3,4, 4,4, 6,4, 2,7, 4,7 },
            new[] { 3,0, 0,2, 1,2, 3,2, 5,2, 6,2, 1,4, 3,4, 5,4, 2,7, 4,7 },
            new[] { 3,0, 0,2, 2,2, 4,2, 6,2, 2,3, 4,3, 0,6, 3,6, 6,6, 3,7 },
            new[] { 3,0, 0,2, 2,2, 4,2, 6,2, 3,3, 0,4, 2,4, 4,4, 6,4, 3,7 },
            new[] { 3,0, 0,2, 2,2, 4,2, 6,2, 0,4, 2,4, 4,4, 6,4, 3,6, 3,7 },
            new[] { 3,0, 0,2, 2,2, 4,2, 6,2, 1,4, 3,4, 5,4, 3,6, 2,7, 4,7 },
            new[] { 3,0, 0,2, 2,2, 4,2, 6,2, 3,3, 1,4, 5,4, 3,6, 2,7, 4,7 },
            new[] { 3,0, 0,2, 2,2, 4,2, 6,2, 1,4, 3,4, 5,4, 2,6, 4,6, 3,7 },
            new[] { 3,0, 1,2, 3,2, 5,2, 0,4, 2,4, 4,4, 6,4, 0,7, 3,7, 6,7 },
            new[] { 3,0, 1,2, 3,2, 5,2, 0,4, 2,4, 4,4, 6,4, 3,6, 2,7, 4,7 },
            new[] { 3,0, 1,2, 3,2, 5,2, 0,4, 2,4, 4,4, 6,4, 2,6, 4,6, 3,7 },
            new[] { 3,0, 0,2, 1,2, 3,2, 5,2, 6,2, 0,4, 2,4, 4,4, 6,4, 3,7 },
            new[] { 3,0, 0,2, 1,2, 3,2, 5,2, 6,2, 2,4, 4,4, 0,7, 3,7, 6,7 },
            new[] { 3,0, 0,2, 2,2, 4,2, 6,2, 2,4, 4,4, 0,7, 2,7, 4,7, 6,7 },
            new[] { 3,0, 0,2, 2,2, 4,2, 6,2, 3,3, 2,4, 4,4, 3,6, 2,7, 4,7 },
            new[] { 3,0, 0,2, 2,2, 4,2, 6,2, 2,3, 4,3, 1,6, 5,6, 2,7, 4,7 },
            new[] { 3,0, 0,2, 2,2, 4,2, 6,2, 3,3, 2,4, 4,4, 0,7, 3,7, 6,7 },
            new[] { 3,0, 0,2, 2,2, 4,2, 6,2, 3,3, 0,4, 6,4, 3,6, 2,7, 4,7 },
            new[] { 3,0, 1,2, 3,2, 5,2, 0,3, 6,3, 2,4, 4,4, 0,7, 3,7, 6,7 },
            new[] { 3,0, 1,2, 3,2, 5,2, 3,3, 0,4, 6,4, 3,6, 0,7, 3,7, 6,7 },
            new[] { 3,0, 0,2, 2,2, 4,2, 6,2, 2,4, 4,4, 0,6, 3,6, 6,6, 3,7 },
            new[] { 3,0, 0,2, 2,2, 4,2, 6,2, 2,3, 4,3, 0,4, 6,4, 2,7, 4,7 },
            new[] { 3,0, 1,2, 3,2, 5,2, 2,3, 4,3, 0,4, 3,4, 6,4, 2,7, 4,7 },
            new[] { 3,0, 0,2, 1,2, 3,2, 5,2, 6,2, 3,3, 1,4, 5,4, 3,6, 3,7 },
            new[] { 3,0, 0,2, 2,2, 4,2, 6,2, 1,4, 3,4, 5,4, 0,8, 3,7, 6,8 },
        };

        // The formations by id, eleven positions each.
        public static FormationPosData[][] g_formations = MakeFormations();

        // Filled by MakeGridPos: position bits by grid cell [y, x], and by position bit [bit, y, x].
        public static int[,] g_black_gridpos;
        public static byte[,,] Grid_outtapos_multi;

        static FormationPosData[][] MakeFormations()
        {
            FormationPosData[][] formations = new FormationPosData[cells.Length][];
            for (int f = 0; f < cells.Length; f++)
            {
                formations[f] = new FormationPosData[cells[f].Length / 2];
                for (int i = 0; i < formations[f].Length; i++)
                {
                    formations[f][i] = new FormationPosData { pos = new int[] { cells[f][i * 2], cells[f][i * 2 + 1] } };
                }
            }
            return formations;
        }

        /// <summary>
        /// The position bit a grid cell stands for: the keeper's cell, then by row the back line,
        /// defensive midfield, midfield, attacking midfield and forwards, split into right (x 0),
        /// left (x 6) and centre.
        /// </summary>
        static int GetCellPosition(int y, int x)
        {
            if (y == 0)
            {
                return (x >= 2 && x <= 4) ? Constants.CONST_POSITION_MASK_GK : 0;
            }

            int[] line;
            if (y <= 2) line = new[] { Constants.CONST_POSITION_BIT_R_DEF, Constants.CONST_POSITION_BIT_L_DEF, Constants.CONST_POSITION_BIT_C_DEF };
            else if (y == 3) line = new[] { Constants.CONST_POSITION_BIT_R_DMID, Constants.CONST_POSITION_BIT_L_DMID, Constants.CONST_POSITION_BIT_C_DMID };
            else if (y <= 5) line = new[] { Constants.CONST_POSITION_BIT_R_MID, Constants.CONST_POSITION_BIT_L_MID, Constants.CONST_POSITION_BIT_C_MID };
            else if (y == 6) line = new[] { Constants.CONST_POSITION_BIT_R_AMID, Constants.CONST_POSITION_BIT_L_AMID, Constants.CONST_POSITION_BIT_C_AMID };
            else line = new[] { Constants.CONST_POSITION_BIT_R_FWD, Constants.CONST_POSITION_BIT_L_FWD, Constants.CONST_POSITION_BIT_C_FWD };

            if (x == 0) return line[0];
            if (x == GRID_WIDTH - 1) return line[1];
            return line[2];
        }

        /// <summary>
        /// Fills g_black_gridpos with each cell's position bit, and Grid_outtapos_multi with how far
        /// (0 natural, under 15 near, 100 never) each of the 16 position bits is from each cell:
        /// 10 a row and 5 a column to the nearest cell of that bit; keepers and outfield cells never
        /// mix.
        /// </summary>
        public static void MakeGridPos()
        {
            g_black_gridpos = new int[GRID_HEIGHT, GRID_WIDTH];
            Grid_outtapos_multi = new byte[16, GRID_HEIGHT, GRID_WIDTH];

            for (int y = 0; y < GRID_HEIGHT; y++)
            {
                for (int x = 0; x < GRID_WIDTH; x++)
                {
                    g_black_gridpos[y, x] = GetCellPosition(y, x);
                }
            }

            for (int bit = 0; bit < 16; bit++)
            {
                int position = 1 << bit;
                for (int y = 0; y < GRID_HEIGHT; y++)
                {
                    for (int x = 0; x < GRID_WIDTH; x++)
                    {
                        int best = 100;
                        bool keeperCell = y == 0;
                        if (keeperCell == (position == Constants.CONST_POSITION_MASK_GK))
                        {
                            for (int cy = 0; cy < GRID_HEIGHT; cy++)
                            {
                                for (int cx = 0; cx < GRID_WIDTH; cx++)
                                {
                                    if ((g_black_gridpos[cy, cx] & position) != 0)
                                    {
                                        best = Math.Min(best, 10 * Math.Abs(cy - y) + 5 * Math.Abs(cx - x));
                                    }
                                }
                            }
                        }
                        Grid_outtapos_multi[bit, y, x] = (byte)best;
                    }
                }
            }
        }

        public static string GetName(int formationID)
        {
            return names[formationID];
        }
    }
}
