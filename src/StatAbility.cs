/// <summary>
/// Способность с запасом (здоровье, выносливость)
/// </summary>
public class StatAbility : Ability
{
    public float maxValue;
    float value;

    /// <summary>Kept within 0..maxValue.</summary>
    public float Value
    {
        get => value;
        set => this.value = System.Math.Clamp(value, 0, maxValue);
    }

    public override void UpdateLevel() => maxValue = GetScaledAbilityFloatValue();

    public void UpdateToMaxValue() => Value = maxValue;
}
