/// <summary>
/// Игрок
/// </summary>
public class Player : Animal
{
    static Player instance;
    /// <summary>
    /// The cached player, searched for again once the cached one is destroyed.
    /// </summary>
    public static Player Instance => instance == null ? instance = FindObjectOfType<Player>() : instance;
}
