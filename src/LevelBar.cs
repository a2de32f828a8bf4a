using System;

/// <summary>
/// Полоса уровня: Fill делений из MaxValue
/// </summary>
[Serializable]
public class LevelBar
{
    public int Fill;
    public int MaxValue;
}
