/*
 * Full-screen backdrop panel holding the dark sprite and the preloader image shown behind other
 * screens.
 */
using UnityEngine;

public class PBlack : GuiALRORIO<PBlack> {

    [SerializeField]
    public UISprite BlackSprite;
    [SerializeField]
    public UITexture PreloaderSprite;
    [SerializeField]
    public UIStretch Stretch;

    private const float DARK = 0.05f;

    /// <summary>
    /// Near-black grey at 0.05 per channel; the transparent variant uses alpha 0.9.
    /// </summary>
    public static Color DarkGrey { get { return new Color(DARK, DARK, DARK); } }
    public static Color DarkGreyTransparent { get { return new Color(DARK, DARK, DARK, 0.9f); } }

    private void Start() {
        BlackSprite.color = DarkGrey;
        UpdatePreloaderStretch();
    }

    public void UpdatePreloaderStretch() {
        // Screens wider than 800 pixels stretch the preloader to 1.01 of the width and narrower
        // ones to 1.5, so a 640-wide screen gets 1.5.
        Stretch.relativeSize = new Vector2(Screen.width > 800 ? 1.01f : 1.5f, 1.01f);
    }
}
