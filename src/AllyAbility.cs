/// <summary>
/// Напарник игрока
/// </summary>
public class AllyAbility : Ability
{
    public bool isAlly;

    public override void AbilityStart()
    {
        base.AbilityStart();
        // An ally joins the player's allies.
        if (isAlly)
        {
            GetAllysAbility allys = Player.Instance.GetAbility<GetAllysAbility>();
            allys.allies.Add(this);
            allys.alliesCount++;
        }
    }
}
