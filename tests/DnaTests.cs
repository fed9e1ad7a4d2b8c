/*
 * tests DNA genes and the ProbabilityList behind mutation, with FixedRandom pinning every draw so
 * weighted picks are deterministic. DNA of one species name shares one probability set, which
 * SpeciesProbabilityManager.New also returns. Genes are stored in 0..1, and Assign maps them onto
 * each field's range. Test parallelization is off for the whole assembly.
 */
using System;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DnaTests
{
    //a random source that always gives the same number
    class FixedRandom : Random
    {
        double value;

        public FixedRandom(double value)
        {
            this.value = value;
        }

        /// <summary>
        /// each call returns the value given to the constructor, so a draw lands at a chosen point
        /// in [0,1)
        /// </summary>
        public override double NextDouble()
        {
            return value;
        }
    }

    /// <summary>
    /// with a range of 0..1 the field takes the stored gene unchanged. Because the field starts at
    /// 0, an unknown name draws a random gene instead
    /// </summary>
    static double Gene(DNA dna, string name)
    {
        double value = 0;
        dna.Assign(ref value, 0, 1, name);
        return value;
    }

    [Fact]
    public void DnaOfOneSpeciesShareOneProbabilitySet()
    {
        DNA first = new DNA("shared species", .5f);
        DNA second = new DNA("shared species", .1f, .2f, .8f, 5);
        // the shared set is kept even though the second DNA passes different chances and count
        Assert.Same(first.mutationProbabilities, second.mutationProbabilities);
        Assert.Same(first.mutationProbabilities, SpeciesProbabilityManager.New("shared species"));
        Assert.NotSame(first.mutationProbabilities, new DNA("other species", .5f).mutationProbabilities);

        //small and large chances go where they are named: a draw at .5 falls in the larger weight
        Assert.Equal(1, new DNA("small and large", 1f, .8f, .2f, 5).mutationProbabilities.Probability(new FixedRandom(.5)));
        Assert.Equal(1, new DNA("default chances", 1f).mutationProbabilities.Probability(new FixedRandom(.5)));
    }

    [Fact]
    public void AssignStoresTheFieldsPlaceAsGeneAndSetsFieldsFromIt()
    {
        DNA dna = new DNA("assigning", .5f);
        double size = 12.5;
        dna.Assign(ref size, 10, 15, "size");
        float speed = 0;
        // the gene stored from 12.5 in 10..15 is (12.5-10)/5 = .5, so a range of 0..100 gives 50
        dna.Assign(ref speed, 0, 100, "size");
        Assert.Equal(50f, speed);

        //int and byte are rounded: 1.5 and 2.5
        int count = 0;
        dna.Assign(ref count, 0, 3, "size");
        Assert.Equal(2, count);
        byte red = 0;
        // .5 of 5 is 2.5 and gives 3, so halves round up here rather than to even
        dna.Assign(ref red, 0, 5, "size");
        Assert.Equal(3, red);
    }

    [Fact]
    public void AssignFromAZeroFieldDrawsARandomGeneThatLaterCallsKeep()
    {
        DNA dna = new DNA("assigning", .5f);
        int maxParticles = 0;
        dna.Assign(ref maxParticles, 150, 200, "particleCount");
        Assert.InRange(maxParticles, 150, 200);
        int again = 0;
        // the field is 0 again, but the stored gene is read back instead of drawing a new one
        dna.Assign(ref again, 150, 200, "particleCount");
        Assert.Equal(maxParticles, again);
    }

    [Fact]
    public void EvolveMovesEveryGeneOneStepClampedAndGivesAnOffspringWithACopy()
    {
        //a chance of 1: a gene always moves
        DNA dna = new DNA("evolving", 1f);
        // in 10..20 these store genes of 0, .5 and 1
        double low = 10, middle = 15, high = 20;
        dna.Assign(ref low, 10, 20, "low");
        dna.Assign(ref middle, 10, 20, "middle");
        dna.Assign(ref high, 10, 20, "high");

        DNA offspring = dna.Evolve();
        Assert.Same(dna.mutationProbabilities, offspring.mutationProbabilities);
        // the 1e-6 tolerance absorbs float error when comparing a double gene with float steps
        Assert.Contains(new[] { .001f, .01f, .1f }, step => Math.Abs(step - Gene(offspring, "low")) < 1e-6);
        Assert.Contains(new[] { .4f, .49f, .51f, .6f }, step => Math.Abs(step - Gene(offspring, "middle")) < 1e-6);
        Assert.Contains(new[] { .9f, .99f, 1f }, step => Math.Abs(step - Gene(offspring, "high")) < 1e-6);

        double parentMiddle = Gene(dna, "middle");
        // Evolve moved the parent's own genes too, since the offspring's gene equals the parent's
        Assert.Equal(parentMiddle, Gene(offspring, "middle"));
        offspring.Evolve();
        // evolving the offspring leaves the parent's gene as it was, so each DNA holds its own
        // genes
        Assert.Equal(parentMiddle, Gene(dna, "middle"));
    }

    [Fact]
    public void ProbabilityListDrawsByNormalisedWeight()
    {
        // weights 3 and 1 normalise to .75 and .25; a draw of .2 falls in the .25 share and picks
        // 1, while .3 picks 0
        Assert.Equal(1, new ProbabilityList(new float[] { 3, 1 }, 10).Probability(new FixedRandom(.2)));
        Assert.Equal(0, new ProbabilityList(new float[] { 3, 1 }, 10).Probability(new FixedRandom(.3)));
    }

    [Fact]
    public void ProbabilityListLowersTheDrawnWeightAndResetsAfterMaxEvents()
    {
        //after drawing 1, the weights are .24 and .76
        ProbabilityList shifting = new ProbabilityList(new float[] { .2f, .8f }, 10);
        Assert.Equal(1, shifting.Probability(new FixedRandom(.9)));
        Assert.Equal(0, shifting.Probability(new FixedRandom(.22)));

        //the second draw goes back to .2 and .8
        ProbabilityList resetting = new ProbabilityList(new float[] { .2f, .8f }, 0);
        resetting.Probability(new FixedRandom(.9));
        resetting.Probability(new FixedRandom(.9));
        Assert.Equal(1, resetting.Probability(new FixedRandom(.22)));
    }
}
