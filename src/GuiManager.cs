/*
 * Fades groups of panels in and out and keeps a stack of panel groups for back navigation.
 * PanelsToGoBackToLater pushes a group, and GoBack fades everything out, fades the newest group
 * back in and pops it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GuiManager : AlrorioSingleton<GuiManager> {
    public bool CanGoBack { get { return LastWindows.Count > 0; } }
    public List<List<PanelTween>> LastWindows = new List<List<PanelTween>>();

    public void GoBack() {
        if (LastWindows.Count <= 0) return;

        FadeAllOut();
        foreach (PanelTween pt in LastWindows[LastWindows.Count - 1]) {
            Debug.Log("Dequeing to " + pt.name + " with new index " + LastWindows.Count);
            pt.FadePanelIn(0.3f);
        }
        LastWindows.RemoveAt(LastWindows.Count - 1);
    }

    public void PanelsToGoBackToLater(params PanelTween[] panelTween) {
        // Expects at least one panel, because the first one is used in the log message.
        Debug.Log("Enqueuing " + panelTween[0].name + " at index " + (LastWindows.Count + 1));
        LastWindows.Add(panelTween.ToList());
    }

    public void FadeManyIn(params PanelTween[] panels) {
        foreach (PanelTween pt in panels) {
            pt.FadePanelIn();
        }
    }

    public void FadeManyOut(params PanelTween[] panels) {
        foreach (PanelTween pt in panels) {
            pt.FadePanelOut();
        }
    }

    public void FadeAllOut() {
        // FindObjectsOfType returns only panels on active objects, so inactive ones are left as
        // they are.
        foreach (PanelTween pt in FindObjectsOfType(typeof(PanelTween)).Cast<PanelTween>()) {
            pt.FadePanelOut();
        }
    }
}
