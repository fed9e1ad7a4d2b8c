using System;
using System.Collections.Generic;

/// <summary>
/// Picks event indices by weight, making a picked event less likely each time until a periodic
/// reset to the starting weights.
/// </summary>
internal class ProbabilityList
{
    private Random random;
    protected float[] defaultProbabilities;
    protected float[] probabilities;
    protected int[] elements;
    protected int[] defaultElements;
    protected int maxEvents;
    private float percentageToReduce = .05f;
    protected int events = 0;

    public ProbabilityList(float[] startingProbabilities, int maxNumberEvents)
    {
        elements = new int[startingProbabilities.Length];
        defaultElements = new int[startingProbabilities.Length];
        probabilities = new float[startingProbabilities.Length];
        defaultProbabilities = new float[startingProbabilities.Length];

        for (int i = 0; i < startingProbabilities.Length; i++)
        {
            elements[i] = i;
            defaultElements[i] = i;
        }

        startingProbabilities.CopyTo(defaultProbabilities, 0);
        startingProbabilities.CopyTo(probabilities, 0);
        CheckProbabilitiesBoundry(startingProbabilities);

        maxEvents = maxNumberEvents;
    }

    private void CheckProbabilitiesBoundry(float[] probs)
    {
        float sum = 0;
        for (int i = 0; i < probabilities.Length; i++)
        {
            sum += probs[i];
        }

        if (sum != 1)
        {
            for (int i = 0; i < probabilities.Length; i++)
            {
                probabilities[i] = probabilities[i] / sum;
            }
        }
        // Sorts ascending and moves elements alongside so a slot still names its event: {.99,
        // .006, .004} becomes {.004, .006, .99} with elements {2, 1, 0}.
        Array.Sort(probabilities, elements);
    }

    /// <summary>
    /// see if the random list should reset
    /// </summary>
    /// <returns>true if reset performed else false</returns>
        private bool EventsCounter()
        {
            // Post-increment: with maxEvents 5 the seventh call resets, and a resetting call skips
            // the adjustment.
            if (events++ > maxEvents)
        {
            defaultProbabilities.CopyTo(probabilities, 0);
            defaultElements.CopyTo(elements, 0);
            events = 0;
                    Array.Sort(probabilities, elements);
                    return true;
            }

        return false;
    }

    /// <summary>
    /// determines the index based on the desired probabilities.
    /// </summary>
    /// <returns>
    /// The element of the list that calls.
    /// </returns>
    public byte Probability(Random callerRandom)
    {
        random = callerRandom;
        // Maps the sorted slot back to the event index the caller gave.
        return (byte)elements[TestProbabilities()];
    }

    /// <summary>
    /// returns the index of an event based on probabilities
    /// </summary>
    /// <returns>the element index that has been determined</returns>
    private int TestProbabilities()
    {
        int choice = probabilities.Length-1;
        float probSum = probabilities[0];
        float randomFloat = (float)random.NextDouble();
        int i = 0; 

        while (i < probabilities.Length)
        {
            // Cumulative walk: with {.2, .3, .5} a draw of .6 passes .2 and .5 and lands in the
            // third slot.
            if (randomFloat < probSum)
            {
                choice = i;
                break;
            }
            probSum += probabilities[i + 1];
            i++;
        }
        AdjustProbabilities(choice);
        return choice;
    }

    /// <summary>
    /// reduces the probability of the last event and spreads the difference over the others.
    /// </summary>
    /// <param name="lastEvent">The last element to trigger true.</param>
    private void AdjustProbabilities(int lastEvent)
    {
        if (!EventsCounter())
        {
            // Takes 5% from the picked event and shares it by the others' weights: {.2, .3, .5}
            // picking .5 gives {.21, .315, .475}.
            float difference = probabilities[lastEvent] * percentageToReduce;
            float totalRestValue = (1 - probabilities[lastEvent]);

            for (int i = 0; i < probabilities.Length; i++)
            {
                if (i == lastEvent)
                    probabilities[i] = probabilities[i] * (1 - percentageToReduce);
                else
                    probabilities[i] += (probabilities[i] / (totalRestValue) * difference);

                if (probabilities[i] < 0)
                    probabilities[i] = 0;
                if (probabilities[i] > 1)
                    probabilities[i] = 1;
            }
            CheckProbabilitiesBoundry(probabilities);
        }
    }
}
