/*
 * Maps coin bundle sizes to their prices, filled once by the static constructor. For example, key
 * 460 holds price 999; keys must be unique or Add throws.
 */
using System.Collections.Generic;


public static class CoinsValue
{ // <CoinsAmount, CoinsPrice>
    public static Dictionary<int, int> dictionary = new Dictionary<int, int>();

    static CoinsValue()
    {
        dictionary.Add(100, 299);
        dictionary.Add(220, 599);
        dictionary.Add(460, 999);
        dictionary.Add(1200, 1999);
    }
}
