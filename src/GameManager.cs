/*
 * Keeps the game's money in PlayerPrefs under "money", so every read and write goes to that store
 * and the money outlives scene reloads. Buy and Reward change the money, Lose marks the round
 * lost, and Start asks CloudHelper.Instance to load its data.
 */
using UnityEngine;

namespace LANRIDOR
{
    public class GameManager : MonoBehaviour
    {
        //Id гугл-документа с балансом; null - ничего не подгружается
        public static string balanceSheetId;

        static GameManager instance;
        /// <summary>
        /// Found on first use and searched for again once the cached one is destroyed, since a
        /// destroyed object compares equal to null.
        /// </summary>
        public static GameManager Instance => instance == null ? instance = FindObjectOfType<GameManager>() : instance;

        public int standartReward;
        public int paidVersionStartMoney;
        public bool lost;

        public int Money
        {
            // An unset key reads 0, so the money starts at 0.
            get => PlayerPrefs.GetInt("money");
            set => PlayerPrefs.SetInt("money", value);
        }

        void Start()
        {
            CloudHelper.Instance.LoadData();
        }

        // Takes the price only when there is enough money.
        public bool Buy(int price)
        {
            // With 30 money, a price of 50 returns false and takes nothing, while a price of 30
            // leaves 0.
            if (Money < price)
                return false;
            Money -= price;
            return true;
        }

        public void Reward(int count)
        {
            Money += count;
        }

        //Игрок погиб: раунд проигран
        public void Lose()
        {
            lost = true;
            Debug.Log("Round lost");
        }
    }
}
