/*
 * Keeps a list of named reward amounts on one scene object. The list is reached through an
 * instance that is found on first use and searched for again once the cached one is destroyed.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Награды игры
/// </summary>
public class GameRewardsController : UnityEngine.MonoBehaviour
{
    static GameRewardsController instance;
    public static GameRewardsController Instance => instance == null ? instance = FindObjectOfType<GameRewardsController>() : instance;

    public List<Reward> rewards = new List<Reward>();

    [Serializable]
    public class Reward
    {
        public string name;
        public int value;

        public Reward(string name, int value)
        {
            this.name = name;
            this.value = value;
        }
    }
}
