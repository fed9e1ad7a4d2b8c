/*
 * Keeps one shared string-to-int map per species name. New returns the existing map, or creates
 * and registers an empty one on its first request.
 */
using System.Collections.Generic;

static class Genes
{
    static Dictionary<string, Dictionary<string, int>> DnaDictionary=new Dictionary<string, Dictionary<string, int>>();

    internal static Dictionary<string, int> New(string speciesName)
    {
        Dictionary<string, int> value;
        if (!DnaDictionary.TryGetValue(speciesName, out value))
        {
            value = new Dictionary<string, int>();
            DnaDictionary.Add(speciesName, value);
        }
        return value;
    }
}
