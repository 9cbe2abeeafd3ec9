/*
 * Car customization panel. RGB sliders recolour the current player vehicle, and UpdateGui places
 * that vehicle on the display spot with the camera parented to the orbiting camera object.
 * Switching vehicles first moves every vehicle far above the map, then puts the selected one back.
 */
using UnityEngine;

public class PCarCustomization : GuiALRORIO<PCarCustomization> {

    [SerializeField]
    private UISlider _rSlider;
    [SerializeField]
    private UISlider _bSlider;
    [SerializeField]
    private UISlider _gSlider;

    private VehicleType VehicleType { get { return AlrorioSingleton<Player>.I.CurrentPlayerVehicleEnum; } }

    private void Start() {
        // Once all assets are loaded, sets a red default colour and only then adds the change
        // handlers.
        AlrorioSingleton<GameManager>.I.AllAssetsLoaded += () => {
            _rSlider.value = 0.9f;
            _gSlider.value = 0.1f;
            _bSlider.value = 0.1f;
            _rSlider.onChange.Add(new EventDelegate(UpdateColor));
            _bSlider.onChange.Add(new EventDelegate(UpdateColor));
            _gSlider.onChange.Add(new EventDelegate(UpdateColor));
        };
    }

    private void CycleVehicle() {
        // Toggles between bus and car; any other type switches to bus.
        SetPlayerType(VehicleType == VehicleType.Bus ? VehicleType.Car : VehicleType.Bus);
        UpdateColor();
    }

    private void SetPlayerType(VehicleType newVehicleType) {
        // Leaves everything unchanged if Player rejects the vehicle.
        if (!AlrorioSingleton<Player>.I.SetVehicle(newVehicleType)) return;
            
        foreach (PlayerVehicle playerVehicle in AlrorioSingleton<Player>.I.Vehicles) {
            // Moves every vehicle far out of view; UpdateGui then brings back only the current
            // one.
            playerVehicle.ThisT.position = new Vector3(0, 10000, 0);
        }
        UpdateGui();
    }

    private void UpdateColor() {
        if (AlrorioSingleton<Player>.I.CurrentPlayerVehicle != null) {
            AlrorioSingleton<Player>.I.CurrentPlayerVehicle.CarColor = new Color(_rSlider.value, _gSlider.value, _bSlider.value);
        }
    }

    private void Continue() {
        AlrorioSingleton<GameManager>.I.ShowRoundStartScreen();
    }

    private void Repair() {
        AlrorioSingleton<Player>.I.CurrentPlayerVehicle.Repair();
    }

    public void UpdateGui() {
        AlrorioSingleton<Player>.I.CurrentPlayerVehicle.ThisT.position = AlrorioSingleton<GameStartPlayerPosition>.I.ThisT.position;
        AlrorioSingleton<Player>.I.CurrentPlayerVehicle.ThisT.rotation = AlrorioSingleton<GameStartPlayerPosition>.I.ThisT.rotation;
        // Sets a fixed steering input of -0.6 for the display pose.
        AlrorioSingleton<Player>.I.CurrentPlayerVehicle.CControl.steerInput = -.6f;
        AlrorioSingleton<CameraManager>.I.ThisT.parent = AlrorioSingleton<GameStartCamPosition>.I.ThisT;
        AlrorioSingleton<CameraManager>.I.ZeroCam();
    }
}
