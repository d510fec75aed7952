/// <summary>
/// Counters for one target gesture: punches of its own list, hits on those punches, and hits on
/// other lists' punches.
/// </summary>
public class PunchTestResults
{
    public PunchTestResults()
    {
    }

    public int Total { get; set;}
    public int CorrectHit { get; set;}
    public int WrongHits { get; set; }

}
