/*
 * Holds the bot and ally templates, reached through an instance that is cached and found again
 * once the cached one is destroyed.
 */
using UnityEngine;

/// <summary>
/// Префабы игры
/// </summary>
public class GamePrefabs : MonoBehaviour
{
    static GamePrefabs instance;
    public static GamePrefabs Instance => instance == null ? instance = FindObjectOfType<GamePrefabs>() : instance;

    public Bot[] bots;
    public Bot[] allys;
}
