/*
 * Runs the per-frame round clock held in GameManager's RoundTime, in milliseconds: Time Trial
 * counts down and ends the round at zero, and other modes count up. Enabling and disabling this
 * component is the pause switch. OnEnable shows the HUD and resumes time, and OnDisable freezes
 * time and shows the pause menu unless the round has already ended.
 */
using UnityEngine;

public class GameLoop : AlrorioSingleton<GameLoop> {

    private bool _playing;

    private void Update() {

        switch (AlrorioSingleton<GameManager>.I.GameMode) {

            case GameModes.TimeTrial:

                // deltaTime is in seconds, so multiplying by 1000 keeps RoundTime in milliseconds;
                // a 60 fps frame takes off about 16.7.
                AlrorioSingleton<GameManager>.I.RoundTime -= Time.deltaTime * 1000;
                if (AlrorioSingleton<GameManager>.I.RoundTime <= 0) {
                    AlrorioSingleton<GameManager>.I.ShowPostRoundScreen();
                    // _playing is cleared before disabling so that OnDisable skips the pause menu
                    // and the post-round screen stays up.
                    _playing = false;
                    enabled = false;
                }
                break;

            default:

                AlrorioSingleton<GameManager>.I.RoundTime += Time.deltaTime * 1000;
                break;
        }


        CheckPause();
    }


    private void CheckPause() {
        
        if (Input.GetKeyDown(KeyCode.P) || Input.GetKeyDown(KeyCode.Escape)) {
            enabled = !enabled;
        }
    }

    private void OnEnable() {
        // Runs on the first enable from ShowRoundScreen and again on every resume.
        AlrorioSingleton<GuiManager>.I.FadeManyOut(PTitle.PT, PPauseMenu.PT, PBlack.PT);
        AlrorioSingleton<GuiManager>.I.FadeManyIn(PHud.PT, PHints.PT);
        Time.timeScale = 1;
        _playing = true;
    }

    void OnDisable() {

        // _playing is false before the first enable and after the round ends, so only a mid-round
        // disable counts as a pause.
        if (_playing) {
            Time.timeScale = 0;
            AlrorioSingleton<GuiManager>.I.FadeManyIn(PPauseMenu.PT, PBlack.PT);
            AlrorioSingleton<GuiManager>.I.FadeManyOut(PMenu.PT, PHud.PT, PHints.PT);
            AlrorioSingleton<PBlack>.I.BlackSprite.color = PBlack.DarkGreyTransparent;
        }
    }
}
