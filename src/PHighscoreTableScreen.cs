/*
 * Highscore panel. Refresh requests scores from BratalinAPI and shows a placeholder row. The API's
 * success and failure events, subscribed in Start, then fill the three column labels or set the
 * status text.
 */
using System;
using UnityEngine;

public class PHighscoreTableScreen : GuiALRORIO<PHighscoreTableScreen> {
    [SerializeField]
    private UILabel _tableNameLabel;
    [SerializeField]
    private UILabel _tableScoreLabel;
    [SerializeField]
    private UILabel _tableTimesParkedLabel;
    [SerializeField]
    private UILabel _statusLabel;

    private void Start() {
        AlrorioSingleton<BratalinAPI>.I.GetHighscoresSuccess += GetHighscoresSuccess;
        AlrorioSingleton<BratalinAPI>.I.GetHighscoresFail += GetHighscoresFailure;
    }

    public void Refresh() {
        AlrorioSingleton<BratalinAPI>.I.GetHighscores(12, null, null);
        GA.API.Design.NewEvent("Highscores Refreshed", 1);
        _statusLabel.text = "Getting epic scores...";
        // Placeholder row so the columns show something while the request is pending.
        HighScore[] fakeHighscores = {new HighScore("...", 0, 0)};
        DisplayHighscores(fakeHighscores);
    }

    public void Back() {
        AlrorioSingleton<GameManager>.I.ShowGameModeScreen();
    }

    private void GetHighscoresSuccess(HighScore[] scores) {
        DateTime now = DateTime.Now;
        // Only the seconds are zero-padded, so the time reads like 14:5:07.
        _statusLabel.text = "Refreshed highscores at " + now.Hour + ":" + now.Minute + ":" + now.Second.ToString("00");
        DisplayHighscores(scores);
    }

    private void GetHighscoresFailure(Exception exc) {
        // The table keeps whatever it showed before, which after Refresh is the placeholder row.
        _statusLabel.text = "Failed to get scores. Sorry about that. Please try again later!";
    }

    private void DisplayHighscores(HighScore[] highScores) {
        // Each column gets a header line, then the Color.white.Hex() string, then one line per
        // score in array order.
        string white = Color.white.Hex();

        _tableNameLabel.text = "Player ------\n" + white;
        foreach (HighScore highScore in highScores) {
            _tableNameLabel.text += highScore.User + "\n";
        }

        _tableScoreLabel.text = "------ Score\n" + white;
        foreach (HighScore highScore in highScores) {
            _tableScoreLabel.text += highScore.Score + "\n";
        }

        _tableTimesParkedLabel.text = "------ Times Parked\n" + white;
        foreach (HighScore highScore in highScores) {
            _tableTimesParkedLabel.text += highScore.TimesParked + "\n";
        }

    }
}
