/*
 * The base of the player and the bots. In Awake it gathers the animal's own components, links each
 * Ability to it and applies that ability's row from the Abilities balance sheet. It then starts
 * all the abilities in a second loop, so every AbilityStart sees its siblings already linked and
 * scaled.
 */
using System;
using System.Linq;
using UnityEngine;
using LANRIDOR;

/// <summary>
/// Животное: игрок, бот или напарник
/// </summary>
public class Animal : MonoBehaviour
{
    public Animator animator;
    public AudioSource audioSource;
    public Ability[] abilities;

    void Awake()
    {
        animator = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();
        abilities = GetComponents<Ability>();

        // Each ability gets the balance sheet's row named after its type.
        CloudAbilitiesData[] rows = LANRIDORCloud.ReadSheet<CloudAbilitiesData>(GameManager.balanceSheetId, "Abilities");
        foreach (Ability ability in abilities)
        {
            ability.animal = this;
            // Rows match the exact type name, so a Health ability takes the row named Health; with
            // no sheet or no such row the ability keeps its inspector values.
            CloudAbilitiesData row = rows == null ? null : Array.Find(rows, o => o.name == ability.GetType().Name);
            if (row != null)
            {
                ability.ApplyCloudData(row);
                // UpdateLevel sets a stat's maximum from the row, and the stat is then filled to
                // it, so a new animal starts full.
                ability.UpdateLevel();
                (ability as StatAbility)?.UpdateToMaxValue();
            }
        }

        // This runs only after every ability has its animal and data, so an AbilityStart may look
        // up its sibling abilities.
        foreach (Ability ability in abilities)
            ability.AbilityStart();
    }

    /// <summary>
    /// Gives the first ability of type T or a subclass, or null when there is none.
    /// </summary>
    public T GetAbility<T>() where T : Ability => abilities.OfType<T>().FirstOrDefault();

    //Данные способности из облака
    [Serializable]
    public class CloudAbilitiesData
    {
        public string name;
        public float baseLevel;
        public float perLevelBonus;
    }
}
