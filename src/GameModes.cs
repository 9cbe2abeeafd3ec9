/// <summary>
/// Lists the two game modes: time trial and free roam.
/// </summary>
public enum GameModes
{
    TimeTrial = 0,
    FreeRoam = 1
}
