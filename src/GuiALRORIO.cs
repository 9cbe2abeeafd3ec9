/*
 * Base for panel singletons: Awake finds or adds a PanelTween and hides the panel at alpha 0.
 */
using UnityEngine;

public class GuiALRORIO<T> : AlrorioSingleton<T> where T : GuiALRORIO<T> {
    
    protected override void Awake() {
        base.Awake();

        PT = GetComponent<PanelTween>();

        if (PT == null) {
            UIPanel panel = GetComponent<UIPanel>();
            if (panel == null) {
                Debug.LogError(name + " does not have a UIPanel!");
            }
            PT = panel.gameObject.AddComponent<PanelTween>();
        }
        PT.SetAlpha(0);
    }

    /// <summary>
    /// Static per closed generic type, so each panel class such as PBlack has its own PT.
    /// </summary>
    public static PanelTween PT { get; private set; }
}
