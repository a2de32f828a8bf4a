using System.Collections.Generic;

/// <summary>
/// Напарники игрока
/// </summary>
public class GetAllysAbility : Ability
{
    public List<AllyAbility> allies = new List<AllyAbility>();
    public int alliesCount;
}
