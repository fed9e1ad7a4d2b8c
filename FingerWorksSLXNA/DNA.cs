using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

/// <summary>
/// Similar to how DNA functions in our own bodies.
/// It dictates what genes are passed on to the "offspring" by
/// "breeding" a new combination of genes into life.
/// </summary>
public class DNA
{
    protected Dictionary<string, double> genes;

    internal DNAProbabilities mutationProbabilities;

    //one generator for every DNA: new ones made close together would give the same numbers
    private static Random random = new Random();

    public DNA(string speciesName, float chanceOfMutation)
    {
        // Probabilities are cached by species name, so only the first DNA of a species sets them;
        // a different chance given later for the same name is ignored.
        mutationProbabilities = SpeciesProbabilityManager.New(speciesName, chanceOfMutation, 0.8f, 0.2f, 5);
        genes = new Dictionary<string, double>();
    }

    public DNA(string speciesName, float chanceOfMutation, float smallMutation, float largeMutation, int callsTillReset)
        {
            mutationProbabilities = SpeciesProbabilityManager.New(speciesName, chanceOfMutation, smallMutation, largeMutation, callsTillReset);
            genes = new Dictionary<string, double>();
        }

    /// <summary>
    /// Shares the probabilities object but copies the genes, so mutating the child leaves the
    /// parent's genes alone.
    /// </summary>
    internal DNA(DNA parentDna)
    {
        //reusing our DNAProbabilities.
        mutationProbabilities = parentDna.mutationProbabilities;
        genes = new Dictionary<string, double>(parentDna.genes);        
    }

    /// <summary>
    /// Mutates this DNA's own genes before copying them, so each call drifts the parent further and
    /// the copy carries that drift.
    /// </summary>
    public DNA Evolve()
    {
        float mutationFactor = 0f;

        for (int i = 0; i < genes.Count; i ++)
        {
            mutationFactor = 0f;
            switch (mutationProbabilities.Probability(random))
            {
                case 0: //large neg.
                    mutationFactor = -.1f;
                    break;
                case 1: //small neg.
                    mutationFactor = -.01f;
                    break;
                case 2: //nothing
                    break;
                case 3: //small pos.
                    mutationFactor = .01f;
                    break;
                case 4:
                    mutationFactor = .1f;
                    break;
            }
            if (mutationFactor != 0f)
            {
                KeyValuePair<string, double> gene = genes.ElementAt(i);
                // Genes stay within .001..1: .995 + .01 gives 1, and .005 - .1 gives .001.
                float value = MathHelper.Clamp((float)gene.Value + mutationFactor, .001f, 1f);
                genes[gene.Key] = value;
            }
        }
        return new DNA(this);
    }

    /// <summary>
    /// A gene is a 0..1 fraction of the range and the field gets the interpolated value, e.g. gene
    /// .5 on 150..200 gives 175.
    /// </summary>
    public void Assign(ref double field, double minimumValue, double maximumValue, string name)
    {
        double temp = .5;
        GetGene(out temp, field, minimumValue, maximumValue, name);
        field = MathHelper.Lerp((float)minimumValue, (float)maximumValue, (float)temp);
    }

    public void Assign(ref float field, float minimumValue, float maximumValue, string name)
    {
        double temp = .5;
        GetGene(out temp, field, minimumValue, maximumValue, name);
        field = MathHelper.Lerp(minimumValue, maximumValue, (float)temp);
    }

    public void Assign(ref int field, int minimumValue, int maximumValue, string name)
    {
        double temp = .5;
        GetGene(out temp, field, minimumValue, maximumValue, name);
        // Adds .5 before truncating so non-negative results round to nearest: 168.5 becomes 169.
        field = (int)(MathHelper.Lerp(minimumValue, maximumValue, (float)temp) + .5f);
    }

    public void Assign(ref byte field, byte minimumValue, byte maximumValue, string name)
    {
        double temp = .5;
        GetGene(out temp, field, minimumValue, maximumValue, name);
        field = (byte)(MathHelper.Lerp(minimumValue, maximumValue, (float)temp) + .5f);
    }

    /// <summary>
    /// The first use of a name stores a gene from the field's current value; later uses ignore the
    /// field and read the stored gene.
    /// </summary>
    private void GetGene(out double geneValue, double field, double minimumValue, double maximumValue, string name)
    {
        if (!genes.ContainsKey(name))
            AddGene(out geneValue, field, minimumValue, maximumValue, name);
        else
            geneValue = genes[name];
    }

    /// <summary>
    /// Derives the storable DNA value from the old field and adds it to the genes dictionary.
    /// </summary>
    /// <param name="field">The gene to replace.</param>
    /// <param name="minimumValue">The smallest gene.</param>
    /// <param name="maximumValue">The largest gene.</param>
    /// <param name="name">The genes identification.</param>
    protected void AddGene(out double temp, double field, double minimumValue, double maximumValue, string name)
    {
        // A zero field counts as unset and gets a random gene. Otherwise 175 on 150..200 stores
        // .5; a field outside the range stores a value outside 0..1.
        if (field != 0)
        {
            temp = (field - minimumValue) / (maximumValue - minimumValue);
            genes.Add(name, temp);
        }
        else
        {
            temp = AddGene(name);
        }
    }

    /// <summary>
    /// A name that already exists throws, since Dictionary.Add rejects duplicate keys.
    /// </summary>
    public double AddGene(string name)
    {
        double pureGene = random.NextDouble();
        genes.Add(name, pureGene);
        return pureGene;
    }
}
