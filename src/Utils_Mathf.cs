using System;

/// <summary>
/// The game's own random numbers and number parsing. The whole generator state is randomRet, which
/// the save stores (Save.RandomData) and GameManager restores, so a resumed run draws the same
/// sequence it would have drawn. UnityEngine.Random is separate.
/// </summary>
public static class Utils_Mathf
{
    /// <summary>
    /// Generator state; each draw advances it. Seeded from the clock at start-up.
    /// </summary>
    public static int randomRet = Environment.TickCount;

    /// <summary>
    /// Next 32 random bits: the state is a counter, the output a mix of it.
    /// </summary>
    private static uint NextUInt()
    {
        unchecked
        {
            randomRet += 0x6D2B79F5;
            uint z = (uint)randomRet;
            z = (z ^ (z >> 15)) * (z | 1u);
            z ^= z + (z ^ (z >> 7)) * (z | 61u);
            return z ^ (z >> 14);
        }
    }

    /// <summary>
    /// Random int with min included and max excluded, as Random.Range for ints: Range(0, 3) gives
    /// 0, 1 or 2. When max is not above min the result is min.
    /// </summary>
    public static int Range(int min, int max)
    {
        if (max <= min)
        {
            return min;
        }
        long span = (long)max - min;
        return (int)(min + NextUInt() % span);
    }

    /// <summary>
    /// Parses a table or input string; text that is not an integer gives 0.
    /// </summary>
    public static int StrToInt(string str)
    {
        int value;
        if (int.TryParse(str, out value))
        {
            return value;
        }
        return 0;
    }

    /// <summary>
    /// Weighted index into weights: {70, 30} gives 0 about seven times in ten. Weights of 0 or less
    /// are never picked; when no weight is positive the result is 0.
    /// </summary>
    public static int MathfOne(int[] weights)
    {
        int total = 0;
        for (int i = 0; i < weights.Length; i++)
        {
            if (weights[i] > 0)
            {
                total += weights[i];
            }
        }
        if (total <= 0)
        {
            return 0;
        }
        int roll = Range(0, total);
        for (int i = 0; i < weights.Length; i++)
        {
            if (weights[i] <= 0)
            {
                continue;
            }
            if (roll < weights[i])
            {
                return i;
            }
            roll -= weights[i];
        }
        return weights.Length - 1;
    }
}
