/*
 * Runs the end-of-round screen. UpdateStats starts a count-up of the final score, writes a
 * colour-coded damage and parking summary and sends analytics events. It shows the highscore
 * widgets only for Time Trial with a positive score. The name field is prefilled with the OS user
 * name and turns green or red while edited, depending on validation. Submit posts the score and
 * hides the widgets; a failure shows them again. A success opens the highscore table only if the
 * player has not gone to the menu since, which _doRespondToResult tracks.
 */
using System.Collections;
using System;
using UnityEngine;

public class PPostRound : GuiALRORIO<PPostRound>
{
    [SerializeField]
    private UILabel _postGameLabel;

    [SerializeField]
    private UILabel _totalDamagesLabel;

    [SerializeField]
    private UIInput _scoreInput;

    [SerializeField]
    private UILabel _statusLabel;

    [SerializeField]
    private UIWidget[] _submitHighscoreWidgets;

    /// <summary>
    /// Set by Submit and cleared by GoToMenu, so a success callback that arrives after the player
    /// has left does not switch screens.
    /// </summary>
    private bool _doRespondToResult;
    private BCAdvanced _bcShowFinalScore;

    protected override void Awake()
    {
        base.Awake();
        _scoreInput.onChange.Add(new EventDelegate(OnScoreInputNameChange));
        // The prefilled name counts as invalid in ValidateUsername, so the player must type a
        // different name before Submit does anything.
        _scoreInput.defaultText = Environment.UserName;
        _scoreInput.value = _scoreInput.defaultText;
    }

    private void OnScoreInputNameChange()
    {
        // Colouring is skipped when no BratalinAPI instance exists, because ValidateUsername calls
        // into it.
        if (AlrorioSingleton<BratalinAPI>.I != null)
            _scoreInput.activeTextColor = ValidateUsername(_scoreInput.value) ? Color.green : Color.red;
    }

    private bool ValidateUsername(string value)
    {
        // Empty text, the untouched default, and text containing either placeholder word are
        // rejected; anything else is left to the API's field check.
        if (string.IsNullOrEmpty(value) || value == _scoreInput.defaultText || value.Contains("InputName") || value.Contains("InsertName"))
            return false;
        return AlrorioSingleton<BratalinAPI>.I.IsValidFieldString(value);
    }

    private void PostHighscoresSucess()
    {
        if (!_doRespondToResult) return;
        Debug.Log("PostHighscoresSuccess");
        AlrorioSingleton<GameManager>.I.ShowHighscoreTableScreen();
    }

    private void PostHighscoresFail(Exception exc)
    {
        // The widgets come back so the player can retry; unlike the success handler, this one does
        // not check _doRespondToResult.
        EnableHighscoreWidgets(true);

        Debug.Log("PostHighscoresFail: " + exc.Message);
        _statusLabel.text = "Failed to post highscore! Sorry about that. Please try again later!";
    }



    private void Submit()
    {
        // An invalid name makes Submit return without a status message.
        if (!ValidateUsername(_scoreInput.value)) return;

        _doRespondToResult = true;
        // The score is cast to int for posting, so 123.99 is sent as 123.
        AlrorioSingleton<BratalinAPI>.I.PostHighscores(new HighScore(_scoreInput.value, (int)AlrorioSingleton<ScoreManager>.I.Cnt, AlrorioSingleton<ScoreManager>.I.ParkTimes), PostHighscoresSucess, PostHighscoresFail);
        _statusLabel.text = "Posting epic score...";

        GA.API.Design.NewEvent("Highscore Posted", 1f);

        // Hiding the widgets blocks a second Submit while the post is pending.
        EnableHighscoreWidgets(false);
    }

    private void GoToMenu()
    {
        _doRespondToResult = false;
        PT.FadePanelOut(0.3f);
        AlrorioSingleton<GameManager>.I.ShowGameModeScreen();
    }

    public void UpdateStats()
    {
        // FinishScore writes the exact score and plays the money sound; it is passed in both
        // callback slots of BCManager.Begin.
        BCManager.Begin(ref _bcShowFinalScore, CR_ShowFinalScore(), this, FinishScore, FinishScore, "Show Final Score");
        // The summary uses inline colour codes: each number is wrapped in red or green and
        // followed by the label's own colour to switch back.
        string originalColor = _totalDamagesLabel.color.Hex();
        string redColor = Color.red.Hex();
        string greenColor = Color.green.Hex();
        // DamagesTotal uses the "0." format, which rounds to a whole number, so 1234.6 shows as
        // 1235.
        _totalDamagesLabel.text = "You totalled " + redColor + "$" +
                                  AlrorioSingleton<ScoreManager>.I.DamagesTotal.ToString("0.") + originalColor + " in damages, crashing a total of " + redColor + AlrorioSingleton<ScoreManager>.I.CrashTimes + originalColor + " times! "
                                  + "You managed to park " + greenColor + AlrorioSingleton<ScoreManager>.I.ParkTimes + originalColor + " times, picking up "
                                  + greenColor + AlrorioSingleton<ScoreManager>.I.PowerupTimes + originalColor + " powerups!";
        _statusLabel.text = string.Empty;

        GA.API.Design.NewEvent("Rounds Completed", 1f);
        GA.API.Design.NewEvent("Parked Times", AlrorioSingleton<ScoreManager>.I.ParkTimes);
        GA.API.Design.NewEvent("Score", AlrorioSingleton<ScoreManager>.I.Cnt);
        GA.API.Design.NewEvent("Crash Times", AlrorioSingleton<ScoreManager>.I.CrashTimes);
        GA.API.Design.NewEvent("Powerups Picked Up", AlrorioSingleton<ScoreManager>.I.PowerupTimes);
        GA.API.Design.NewEvent(AlrorioSingleton<GameManager>.I.GameMode.ToString(), 1f);
        GA.API.Design.NewEvent(AlrorioSingleton<Player>.I.CurrentPlayerVehicleEnum.ToString(), 1f);

        // Free Roam hides submission with a message; Time Trial with a score of zero or below is
        // also refused, with a different message.
        bool submitScore = AlrorioSingleton<GameManager>.I.GameMode == GameModes.TimeTrial;

        if (!submitScore)
            _statusLabel.text = "No highscores in Free Roam!";

        if (submitScore && AlrorioSingleton<ScoreManager>.I.Cnt <= 0)
        {
            submitScore = false;
            _statusLabel.text = "Your score is too low to post... Sorry.";
        }

        EnableHighscoreWidgets(submitScore);
        _scoreInput.isSelected = true;
    }

    private void EnableHighscoreWidgets(bool isOn)
    {
        foreach(var w in _submitHighscoreWidgets)
        {
            w.gameObject.SetActive(isOn);
        }
    }

    private void FinishScore()
    {
        _postGameLabel.text = AlrorioSingleton<ScoreManager>.I.Cnt.ToString("0.00");
        AlrorioSingleton<GameManager>.I.PlayMoneySound();
    }

    /// <summary>
    /// Each frame moves 2% of the remainder, so the count-up slows as it nears the total. It ends
    /// once the remainder is under half a cent, too small to change the two-decimal text; the exact
    /// score is then written. A score under half a cent skips the loop.
    /// </summary>
    private IEnumerator CR_ShowFinalScore()
    {
        float amount = AlrorioSingleton<ScoreManager>.I.Cnt;
        float current = 0;
        while (amount >= 0.005f)
        {
            yield return new WaitForEndOfFrame();
            float add = amount * 0.02f;
            current += add;
            amount -= add;

            string postGameLabelNewText = current.ToString("0.00");

            // The money sound plays only when the two-decimal text changes, so frames that move
            // the value by less than a cent stay silent.
            if (postGameLabelNewText != _postGameLabel.text)
            {
                _postGameLabel.text = postGameLabelNewText;
                AlrorioSingleton<GameManager>.I.PlayMoneySound();
            }
        }
        _postGameLabel.text = AlrorioSingleton<ScoreManager>.I.Cnt.ToString("0.00");
    }

    private void OnDisable()
    {
        // Stops the count-up coroutine when the panel is disabled, so it stops writing the label
        // and playing sounds.
        if (BCManager.BcIsRunning(_bcShowFinalScore)) _bcShowFinalScore.Stop(false);

    }
}
