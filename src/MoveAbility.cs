/// <summary>
/// Передвижение
/// </summary>
public class MoveAbility : Ability
{
    public float speedMultiplyer = 1;
}
