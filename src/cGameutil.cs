/*
 * Static numeric helpers for weighted averaging, range clamping and remapping, piecewise-linear
 * lookup, and bitmask encoding of positions into an 8-column grid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace cyberio
{
	public static class cGameutil
	{
		/// <summary>
		/// Each entry is {value, weight}; [[2,1],[4,3]] gives 14/4 = 3.5, and a total weight of
		/// zero or less gives 0.
		/// </summary>
		public static float weightedAverage(List<float[]> data)
		{
			float value = 0;
			float factor = 1;
			
			float sum = 0;
			float sumOfFactors = 0;
			
			float mean;

			for (int i = 0; i < data.Count; i++)
			{
				value = data[i][0];
				factor = data[i][1];
				sum = sum + (value * factor);
				sumOfFactors = sumOfFactors + factor;
			}
			
			if (sumOfFactors > 0)
			{
				mean = sum / sumOfFactors;
			}
			else
			{
				mean = 0;
			}

			return mean;
		}
        		public static bool inVerticalRectX(v3d point, cRect rect)
		{
			bool isInRect = point.vx >= rect.topLeft.vx && point.vx <= rect.bottomRight.vx && point.vz >= rect.bottomRight.vz && point.vz <= rect.topLeft.vz;
			return isInRect;
		}
		
		public static int convertGoalDir(int goalDirection, int newLTR, int newRTL)
		{
			if (goalDirection > 0)
			{
				return newLTR;
			}
			else
			{
				return newRTL;
			}
		}

		/// <summary>
		/// Clamps val, then returns its fraction of the way from rangeFrom to rangeTo, so reversed
		/// ranges work: 15 in 10..20 or in 20..10 gives 0.5.
		/// </summary>
		public static float limitRange(float val, float rangeFrom, float rangeTo)
		{
			float max = Math.Max(rangeFrom, rangeTo);
			float min = Math.Min(rangeFrom, rangeTo);

			// put val in range
			if (val > max)
			{
				val = max;
			}
			else
			if (val < min)
			{
				val = min;
			}

			float v = val - rangeFrom;

			float vRaio = v / (rangeTo - rangeFrom);

			return vRaio;
		}

		/// <summary>
		/// Same clamp and fraction, then mapped onto the output range: 25 in 10..20 clamps to 20
		/// and returns outputRangeTo.
		/// </summary>
		public static float limitRange(float val, float rangeFrom, float rangeTo, float outputRangeFrom, float outputRangeTo)
		{
			float max = Math.Max(rangeFrom, rangeTo);
			float min = Math.Min(rangeFrom, rangeTo);

			// put val in range
			if (val > max)
			{
				val = max;
			}
			else
			if (val < min)
			{
				val = min;
			}

			float v = val - rangeFrom;

			float vRatio = v / (rangeTo - rangeFrom);

			float newVal = outputRangeFrom + (vRatio * (outputRangeTo - outputRangeFrom));

			return newVal;
		}

		/// <summary>
		/// arr holds flat x,y pairs with ascending x, at least two pairs; t is interpolated on the
		/// first segment whose end x reaches it, and the last segment extrapolates. For
		/// [0,0,10,1,20,5] and t 15 the result is 3.
		/// </summary>
		public static float scoreFromArray(float t, float[] arr)
		{
			int i = 0;
			int lastIndex = arr.Length - 4; ;
			while (t > arr[i + 2] && i < lastIndex)
				i += 2;

			float result = arr[i + 1] + (arr[i + 3] - arr[i + 1]) * (t - arr[i]) / (arr[i + 2] - arr[i]);
			return result;
		}
		
		/// <summary>
		/// x spans −52..52 in 8 columns and y spans −39..39 in 6 rows, each 13 units; the bit index
		/// is column + 8·row, so (0,0) gives 1 &lt;&lt; 28.
		/// </summary>
		public static int CoordsToSector(float x, float y)
		{
			float wx = 52f;
			float wy = 39f;

			float sectorX = (float)Math.Floor((double)(((x + wx) / wx) * 4));
			sectorX = sectorX + ((float)Math.Floor((double)(((y + wy) / wy) * 3))) * 8;

			int s = 1 << (int)(sectorX);
			return s;
		}

		public static int boxToSector(float x0, float x1, float y0, float y1)
		{
			float wx = 52f;
			float wy = 39f;

			float xFrom = (float)Math.Floor(((x0 + wx) / wx) * 4);
			float xTo = (float)Math.Floor(((x1 + wx) / wx) * 4);
			// 255 << xFrom keeps bits from xFrom up and 255 >> (7 − xTo) keeps bits up to xTo, so
			// h marks columns xFrom..xTo in one byte; each row copy lands in its own byte, so
			// adding them equals OR-ing.
			int h = (255 << (int)(xFrom)) & (255 >> 7-(int)xTo);
			
			float yFrom = (float)Math.Floor(y0 + wy) / wy * 3;
			float yTo = (float)Math.Floor(y1 + wy) / wy * 3;
			int b = 0;
			for (int i = (int)yFrom; i <= yTo; i++)
			{
				b += (h << (8 * i));
			}

			return b;
		}

	}
}
