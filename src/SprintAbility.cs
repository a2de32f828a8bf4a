/*
 * Multiplies the speed of the animal's move abilities while sprinting, and drains endurance while
 * it runs. It starts switched off by being its own deactivator. Enable removes that deactivator,
 * but only while endurance remains, and multiplies each MoveAbility's speedMultiplyer; Disable
 * reverses this by dividing. Act drains endurance while active and releases the button when
 * endurance runs out.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Ускорение бега
/// </summary>
public class SprintAbility : PassiveAbility
{
    public float enduranceDecrease = 10f;
    public Button button;

    float baseSpeedMultiplier;
    float incPerLevelSpeedMultiplier;

    List<MoveAbility> moveAbilities;
    Endurance endurance;
    float startTime;

    [ColorBackground(ColorBackground.ColorType.ModelDependent)]
    public GameObject[] hasteParticles;

    public override void AbilityStart()
    {
        base.AbilityStart();
        moveAbilities = GetAbilities<MoveAbility>();
        endurance = GetAbility<Endurance>();
        AddDeactivator(this);
    }

    public override void ApplyCloudData(Animal.CloudAbilitiesData data)
    {
        // Cloud values are percentages: baseLevel 20 and perLevelBonus 5 give 1.2 plus 0.05 per
        // level, so 1.3 at level 2.
        baseSpeedMultiplier = 1 + (data.baseLevel / 100f);
        incPerLevelSpeedMultiplier = data.perLevelBonus / 100f;
    }

    public override float GetScaledAbilityFloatValue()
    {
        return baseSpeedMultiplier + level * incPerLevelSpeedMultiplier;
    }

    public void Enable()
    {
        // The self-deactivator check keeps repeated Enable calls from multiplying the speed twice.
        if (HasDeactivator(this) && endurance.Value > 0)
        {
            RemoveDeactivator(this);

            foreach (MoveAbility ability in moveAbilities)
            {
                ability.speedMultiplyer = ability.speedMultiplyer * GetScaledAbilityFloatValue();
            }
        }
    }

    public void Disable()
    {
        if (!HasDeactivator(this))
        {
            AddDeactivator(this);

            foreach (MoveAbility ability in moveAbilities)
            {
                ability.speedMultiplyer = ability.speedMultiplyer / GetScaledAbilityFloatValue();
            }
        }
    }

    public override void Act()
    {
        base.Act();

        if (inMenu)
            return;

        if (active)
        {
            // The drain scales with refreshTime; 10 per second with a refreshTime of 0.5 takes 5
            // per Act.
            endurance.Value = endurance.Value - enduranceDecrease * refreshTime;
        }

        if (endurance.Value <= 0)
        {
            // Sends a pointer-up to the button's EventTrigger, as if the player had let go of it.
            button.GetComponent<UnityEngine.EventSystems.EventTrigger>().OnPointerUp(null);
        }
    }

    void Update()
    {
        button.interactable = endurance.Value > 0;
    }
}
