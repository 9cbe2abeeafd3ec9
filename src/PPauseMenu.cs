/*
 * Pause menu actions. Resume re-enables the GameLoop component. Restart returns to the round start
 * screen, resets the time scale to 1, stops power-ups and re-sorts vehicles. Quit goes to the
 * post-round screen.
 */
using UnityEngine;

public class PPauseMenu : GuiALRORIO<PPauseMenu>
{
    private void Resume()
    {
        AlrorioSingleton<GameLoop>.I.enabled = true;
    }

    private void Restart()
    {
        AlrorioSingleton<GameManager>.I.ShowRoundStartScreen();
        Time.timeScale = 1;
        AlrorioSingleton<PowerUpManager>.I.RunPowerUps = false;
        AlrorioSingleton<VehicleSorter>.I.SortVehicles();
    }

    private void Quit()
    {
        AlrorioSingleton<GameManager>.I.ShowPostRoundScreen();
    }
}
