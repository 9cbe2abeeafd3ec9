/// <summary>
/// One row of the highscore table.
/// </summary>
public class HighScore
{
    public string User { get; private set; }
    public int Score { get; private set; }
    public int TimesParked { get; private set; }

    public HighScore(string user, int score, int timesParked)
    {
        User = user;
        Score = score;
        TimesParked = timesParked;
    }
}
