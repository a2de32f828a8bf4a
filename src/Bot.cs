using UnityEngine;

/// <summary>
/// Бот
/// </summary>
public class Bot : Animal
{
    public Transform spawnPoint;

    //Метка на карте
    public GameObject mark;

    public void HideMark() => mark.SetActive(false);

    // Frees the spawn point.
    void OnDestroy() => BotManager.Instance.RemoveBot(this);
}
