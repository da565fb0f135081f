/// <summary>
/// Holds the subset of LevelObject's progress fields, from id to bestTAScore.
/// </summary>
public class LevelSave
{
    public int id;
    public int highscore;
    public bool available;
    public float bestTiming;
    public int tryCount;
    public int successCount;
    public int bestTAScore;
}
