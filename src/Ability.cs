/*
 * The base of every animal ability. It ties the ability to its animal, turns it off while any
 * deactivator holds it, and scales its value from the balance-sheet row it is given. Animal.Awake
 * links it, applies any matching sheet row and its level, and only then calls AbilityStart.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Способность животного
/// </summary>
public class Ability : MonoBehaviour
{
    public Animal animal;
    public int level;
    public bool inMenu;

    Animal.CloudAbilitiesData cloudData;
    /// <summary>
    /// Because this is a set, adding the same deactivator twice still needs only one removal to
    /// make the ability active again.
    /// </summary>
    readonly HashSet<object> deactivators = new HashSet<object>();

    public bool playerAbility => animal is Player;

    /// <summary>False while any deactivator holds the ability.</summary>
    public bool active => deactivators.Count == 0;

    public void AddDeactivator(object deactivator) => deactivators.Add(deactivator);
    public void RemoveDeactivator(object deactivator) => deactivators.Remove(deactivator);
    public bool HasDeactivator(object deactivator) => deactivators.Contains(deactivator);

    public T GetAbility<T>() where T : Ability => animal.GetAbility<T>();
    public List<T> GetAbilities<T>() where T : Ability => animal.abilities.OfType<T>().ToList();

    /// <summary>Runs once, when all of the animal's abilities are known.</summary>
    public virtual void AbilityStart() { }

    public virtual void ApplyCloudData(Animal.CloudAbilitiesData data) => cloudData = data;

    /// <summary>
    /// Needs ApplyCloudData first. For example, baseLevel 50, perLevelBonus 10 and level 3 give 50
    /// + 3 × 10 = 80.
    /// </summary>
    public virtual float GetScaledAbilityFloatValue() => cloudData.baseLevel + level * cloudData.perLevelBonus;

    public virtual void UpdateLevel() { }

    public virtual void Act() { }
}
