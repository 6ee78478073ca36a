/// <summary>
/// Declares asynchronous saving and loading of player stats, reporting success through callbacks.
/// </summary>
public interface PlayerStatsStorage
{
    void SaveAsync(PlayerStats.Data data, System.Action<bool> callback);

    void LoadAsync(System.Action<bool, PlayerStats.Data> callback);
}
