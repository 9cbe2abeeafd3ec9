/*
 * Mode buttons store the chosen GameMode before opening the tutorial, which reads it to decide
 * whether to run the drunk effect.
 */
using UnityEngine;

public class PGameModeSelection : GuiALRORIO<PGameModeSelection> {

    private void TimeTrial() {
        AlrorioSingleton<GameManager>.I.GameMode = GameModes.TimeTrial;
        AlrorioSingleton<GameManager>.I.ShowTutorialScreen();
    }

    private void FreeRoam() {
        AlrorioSingleton<GameManager>.I.GameMode = GameModes.FreeRoam;
        AlrorioSingleton<GameManager>.I.ShowTutorialScreen();
    }
}
