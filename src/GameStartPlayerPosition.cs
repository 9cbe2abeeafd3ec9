/// <summary>
/// Marker singleton whose transform is where the displayed car stands.
/// </summary>
public class GameStartPlayerPosition : AlrorioSingleton<GameStartPlayerPosition> {
    
}
