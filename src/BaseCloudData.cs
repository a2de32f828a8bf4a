using System;

namespace LANRIDOR
{
    /// <summary>
    /// Параметр из облака
    /// </summary>
    [Serializable]
    public class BaseCloudData
    {
        public string name;
        public int value;
    }
}
