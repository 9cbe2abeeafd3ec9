/*
 * Menu panel whose Play action opens the game mode selection screen.
 */
using UnityEngine;

public class PMenu : GuiALRORIO<PMenu>
{
    private void Play()
    {
        AlrorioSingleton<GameManager>.I.ShowGameModeScreen();
    }
}
