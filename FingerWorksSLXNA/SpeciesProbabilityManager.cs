/*
 * Keeps one DNAProbabilities per species name, so every DNA of that species shares the same draw
 * weights and their shifts. The three New overloads differ only in how the first instance's
 * weights are derived.
 */
using System.Collections.Generic;

internal static class SpeciesProbabilityManager
{
    private static Dictionary<string, DNAProbabilities> speciesProbabilityList = new Dictionary<string, DNAProbabilities>();

    internal static DNAProbabilities New(string speciesName, float mutationChance)
    {
        DNAProbabilities value;
        // Only the first call for a name builds an instance; later calls ignore their arguments.
        if (!speciesProbabilityList.TryGetValue(speciesName, out value))
        {
            // With mutationChance 0.1: nothing 0.9, small 0.08, large 0.02, which DNAProbabilities
            // splits into 0.01, 0.04, 0.9, 0.04, 0.01.
            float probNothing = 1 - mutationChance;
            float probSmall = mutationChance * .8f;
            float probLarge = mutationChance * .2f;

            value = new DNAProbabilities(probNothing,probSmall,probLarge,50);
            speciesProbabilityList.Add(speciesName, value);
        }
        return value;
    }

    internal static DNAProbabilities New(string speciesName, float mutationChance, float smallChance, float largeChance, int callsTillReset)
    {
        DNAProbabilities value;
        if (!speciesProbabilityList.TryGetValue(speciesName, out value))
        {
            float probNothing = 1 - mutationChance;
            float probSmall = mutationChance * smallChance;
            float probLarge = mutationChance * largeChance;
            value = new DNAProbabilities(probNothing, probSmall, probLarge, callsTillReset);
            speciesProbabilityList.Add(speciesName, value);
        }
        return value;
    }

    internal static DNAProbabilities New(string speciesName)
    {
        DNAProbabilities value;
        if (!speciesProbabilityList.TryGetValue(speciesName, out value))
        {
            // A reset limit of 0 restores the default weights on every second draw.
            value = new DNAProbabilities(.99f, .006f, .004f, 0);
            speciesProbabilityList.Add(speciesName, value);
        }
        return value;
    }
}
