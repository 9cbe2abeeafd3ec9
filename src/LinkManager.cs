/*
 * Click handlers that each open an external page in the browser and report a named design event
 * with value 1 through GA.API.Design.NewEvent.
 */
using UnityEngine;

public class LinkManager : AlrorioSingleton<LinkManager> {
    public void ClickedMoreGames() {
        Application.OpenURL("http://www.gamehost.example/?utm_source=DRUNK_PARKING2&utm_medium=CPC&utm_content=MORE_GAMES_BUTTON&utm_campaign=GAME");
        GA.API.Design.NewEvent("Clicked More Games", 1);
    }
    public void Y8DotCom() {
        Application.OpenURL("http://www.y8.com/");
        GA.API.Design.NewEvent("Clicked Y8.com", 1);
    }
    public void Preloader() {
        // Does nothing, not even the event, when the page URL contains either of two host names,
        // so the click opens the page only from other sites.
        if (Application.absoluteURL.Contains("gamehost") || Application.absoluteURL.Contains("partnerhost")) return;
        Application.OpenURL("http://www.gamehost.example/?utm_source=DRUNK_PARKING2&utm_medium=CPC&utm_content=PRELOADER&utm_campaign=GAME");
        GA.API.Design.NewEvent("Clicked PreLoader", 1);
    }
    public void ClickedLogo() {
        // Same check as Preloader, but for only one host name.
        if (Application.absoluteURL.Contains("gamehost")) return;
        Application.OpenURL("http://www.gamehost.example/?utm_source=DRUNK_PARKING2&utm_medium=CPC&utm_content=STUDIO_LOGO&utm_campaign=GAME");
        GA.API.Design.NewEvent("Clicked Logo", 1);
    }
    public void AndroidPlayStore() {
        Application.OpenURL("http://www.gamehost.example/mobile/dp2.php");
        GA.API.Design.NewEvent("Clicked Android Play Store", 1);
    }
    public void ClickedFaceBook() {
        Application.OpenURL("https://facebook.com/ExampleStudio");
        GA.API.Design.NewEvent("Clicked Facebook", 1);
    }
    public void ClickedTwitter() {
        Application.OpenURL("https://twitter.com/ExampleStudio");
        GA.API.Design.NewEvent("Clicked Twitter", 1);
    }
}
