/// <summary>
/// Five weights: no change in the middle, with half of each small and large chance on either side.
/// </summary>
internal class DNAProbabilities : ProbabilityList
{
    public DNAProbabilities(float probNothing, float probSmall, float probLarge, int maxAttempts)
        : base(new float[] { probLarge*0.5f, probSmall*0.5f, probNothing, probSmall*0.5f, probLarge*0.5f }, maxAttempts)
    {
    }
}
