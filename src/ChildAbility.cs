/// <summary>
/// Детёныш
/// </summary>
public class ChildAbility : Ability
{
    public GetChildsAbility parent;
}
