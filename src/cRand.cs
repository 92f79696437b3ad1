/*
 * Generates a repeatable pseudo-random sequence with the Park–Miller minimal standard generator,
 * using Schrage's method (q = m / a, r = m % a) so a·seed mod m never overflows an int. Every draw
 * goes through Next and advances the shared seed, so the same seed and call order reproduce the
 * same values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace cyberio
{
	public class cRand
	{

		private int frig;
		public int seed = 1;

		const int a = 16807;
		const int m = 2147483647;
		const int q = 127773;
		const int r = 2836;

		public cRand(int seed)
		{
			this.seed = seed;
		}

		
		public int Next()
		{
			int hi = seed / q;
			int lo = seed % q;

			seed = a * lo - r * hi;

			if (seed <= 0)
			{
				if (seed < 0)
				{
					seed += m;
				}
				else
				{
					// A zero result is replaced by the frig counter, which then increments.
					seed = frig++;
				}
			}

			return seed;
		
		}
		
		public int getSeed()
		{
			return seed;
		}
		
		public void setSeed(int seed)
		{
			this.seed = seed;
		}

		public int Int(int max)
		{
			return Next() % max;
			 
		}

		public float Float()
		{
			// Returns values from 0 up to 0.999998 in steps of one millionth.
			return Int(999999) / 1000000f;
		}

		public int Toss(float chance = 0.5f)
		{
			if (Float() < chance)
			{
				return 1;
			}
			return -1;
		}
		
		public int  list(List<int> list)
		{
			if (list.Count < 1)
			{
				return 0;
			}
			return list[Int(list.Count)];
		}
		
		public float list(List<float> list)
		{
			if (list.Count < 1)
			{
				return 0f;
			}
			return list[Int(list.Count)];
		}
		
		public string list(List<string> list)
		{
			if (list.Count < 1)
			{
				return string.Empty;
			}
			return list[Int(list.Count)];
		}
		
		public float minMax(float min, float max)
		{
			return min + Float() * (max - min);
		}
		
		public float minMax(cRange range)
		{
			return range.min + Float() * (range.max - range.min);
		}

		/// <summary>
		/// Averages n uniform draws and subtracts 0.5, giving values in [−0.5, 0.5) that cluster
		/// around 0 more tightly as n grows.
		/// </summary>
		public float bellCurve(int n)
		{
			float retVal = 0f;
			for (int i = 0; i < n; i++)
			{
				retVal += Float();
			}
			return (retVal / (float)n) - .5f;
		}

		/// <summary>
		/// A random XY heading at length scale, with z left at 0.
		/// </summary>
		public v3d randXY(float scale)
		{
			float dir = Float() * (float)Math.PI * 2;
			v3d result = new v3d((float)(Math.Cos(dir) * scale), (float)(Math.Sin(dir) * scale));
			return result;
		}



	}
}
