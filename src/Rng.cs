using UnityEngine;
using System.Collections.Generic;
using System.Linq;

// 'xorshift' algorithm

public class HideInt
{
    /// <summary>
    /// Stored XORed with r; each set draws a fresh r, advancing Rng's shared sequence.
    /// </summary>
    private int _value;
    private int r;
 
    public HideInt(int value = 0)
    {
        n = value;
    }

    public int n
    {
        get { return _value ^ r; }
        set
        {
			// new reset seed!..
			r = Rng.GetInt(int.MaxValue);
            _value = value ^ r;
        }
    }
}

public class Rng
{
	/// <summary>
	/// About 1/2^32, so r*MAX_RATIO is in [0,1): GetInt(n) yields 0..n-1, GetInt1(n) 1..n.
	/// </summary>
	public const double MAX_RATIO = 0.23283064370807974e-9;

	/// <summary>
	/// Must be nonzero, since xorshift from 0 stays 0; call Init before drawing.
	/// </summary>
	public static uint r;
	public static uint seed;

	// Initialise with seed, or use current time if zero
	static public void Init(uint _seed=0)
	{
		if(_seed != 0) r = _seed;
		else r = SeedFromDate();

		seed = r;
	}

	static public uint SeedFromDate()
	{
		uint newSeed = (uint) System.DateTime.UtcNow.Ticks;
		
		if(newSeed == 0)
		{
			newSeed = (uint) (new System.Random().NextDouble() / MAX_RATIO);
		}

		return newSeed;
	}

	static public float GetFloat(float n=1)
	{
		r^=r<<21;
		r^=r>>3;
		r^=r<<4;
		
		return (float) ((r*MAX_RATIO) * n);
	}

    // min / max version
    static public float GetFloat(float min, float max)
    {
        r ^= r << 21;
        r ^= r >> 3;
        r ^= r << 4;

        return min + (float) ((r * MAX_RATIO) * (max - min));
    }

	static public int GetInt(int n)
	{
		r^=r<<21;
		r^=r>>3;
		r^=r<<4;
		return (int) ((r*MAX_RATIO) * n);
	}

	static public int GetInt1(int n)
	{
		r^=r<<21;
		r^=r>>3;
		r^=r<<4;
		return 1+(int) ((r*MAX_RATIO) * n);
	}

	static public bool CoinFlip()
	{
		r^=r<<21;
		r^=r>>3;
		r^=r<<4;
		return ((r*MAX_RATIO) < 0.5);
	}

	// moves n distance in rng sequence without returning a value
	static public void Step(int n=1)
	{
		while(n-->0)
		{
			r^=r<<21;
			r^=r>>3;
			r^=r<<4;
		}
	}

	// when you need a different prime rng value with immediately succeeding seed value
	// transforms source (seed) using xorshit, and generates new value
	static public int Transform(int source, int range)
	{
		// Leaves r untouched; equal sources give equal results, and 0 gives 0.
		uint u = (uint) source;
		u^=u<<21;
		u^=u>>3;
		u^=u<<4;
		return (int) ((u*MAX_RATIO) * range);
	}

	static public T TransformPick<T>(int source, List<T> list)
	{
		return list[Transform(source, list.Count)];
	}

	static public UnityEngine.Vector3 Displace(UnityEngine.Vector3 v, float dist)
	{
		v.x += (-dist + Rng.GetFloat(dist * 2));
		v.y += (-dist + Rng.GetFloat(dist * 2));
		return v;
	}

	/// <summary>
	/// An empty list throws, as GetInt(0) returns 0.
	/// </summary>
	static public T Pick<T>(List<T> list)
	{
		return list[GetInt(list.Count)];
	}

	static public T Pluck<T>(List<T> list)
	{
		int i = GetInt(list.Count);
		T element = list[i];
		list.RemoveAt(i);
		return element;
	}

	// provide ordered list of indices, that will be replenished if empty
	static public T DeckPick<T>(List<T> list, List<int> indices, bool noRepeats=true)
	{
		int index = Pluck(indices);

		// replenish..
		if(indices.Count == 0) 
		{
			indices.AddRange(Enumerable.Range(0, list.Count).ToList());
			// prevent repeats..
			if(noRepeats && list.Count > 1) indices.RemoveAt(index); // remove last index to prevent repeat
		} 

		return list[index];
	}

	// random index based on weighted values in array
	static public int GetWeighted(float[] arrayWeights)
	{
		float fTotalWeight = 0f;
		for(int i=0; i<arrayWeights.Length; i++)
		{
			fTotalWeight += arrayWeights[i];
		}

		float fRandomPointInWeight = GetFloat(fTotalWeight);
		fTotalWeight = 0f;
		for(int ii=0; ii<arrayWeights.Length; ii++)
		{
			if (fRandomPointInWeight > fTotalWeight && fRandomPointInWeight <= fTotalWeight + arrayWeights[ii])
			{
				return ii;
			}

			fTotalWeight += arrayWeights[ii];
		}

		return arrayWeights.Length - 1;
	}
}
