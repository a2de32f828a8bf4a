/// <summary>
/// Детёныши животного
/// </summary>
public class GetChildsAbility : Ability
{
    public int childsCount;
}
