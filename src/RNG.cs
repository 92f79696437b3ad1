/*
 * Wraps a cRand generator, created with seed 0 and reseeded by the int constructor or SetSeed, and
 * maps each GetRand overload onto its integer or float range calls.
 */
using UnityEngine;

namespace cyberio
{
    public class RNG
    {
        cRand rand = new cRand(0);

	    public RNG()
	    {

	    }

	    public RNG(int seed)
	    {
		    rand.setSeed(seed);
	    }

	    public int GetSeed()
	    {
		    return rand.getSeed();
	    }

	    public void SetSeed(int seed)
	    {
		    rand.setSeed(seed);
	    }

	    public int GetRand()
        {
		    return rand.Int(2147483647 - 1);
	    }

	    public int GetRand(int min, int max)
	    {
            // A max of 0 returns 0 whatever min is; otherwise the span is max - min + 1, so asking
            // for 3 to 5 passes 3 and adds 3.
            if (max == 0)
            {
                return 0;
            }
            return rand.Int(max - min + 1) + min;
	    }

	    public double GetRand(double min, double max)
	    {
            if (max == 0)
            {
                return 0;
            }
            return rand.minMax((float)min, (float)max);
	    }

	    public int GetRand(int max)
	    {
            if (max == 0)
            {
                return 0;
            }
            return rand.Int(max);
	    }

	    public float BellCurve(int n)
	    {
		    return rand.bellCurve(n);
	    }
    }
}
