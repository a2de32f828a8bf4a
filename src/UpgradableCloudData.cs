using System;

namespace LANRIDOR
{
    /// <summary>
    /// Цены уровней способности из облака, через пробел
    /// </summary>
    [Serializable]
    public class UpgradableCloudData
    {
        public string name;
        public string prices;

        public int[] Prices() => Array.ConvertAll(prices.Split(' ', StringSplitOptions.RemoveEmptyEntries), int.Parse);
    }
}
