/*
 * Tracks an animal's health as a StatAbility: it applies damage and regeneration and switches the
 * animal between dead and alive. ApplyDamage lowers Value while the ability is active, and for the
 * player it flashes a damage overlay and may strike an ally; when Value reaches zero or below it
 * calls Die. Die adds this component as a deactivator on every ability of the animal and freezes
 * its position. It then either ends the game for the player or schedules the body's removal and
 * updates ally and child counts saved in PlayerPrefs. Resurrect removes those deactivators and
 * restores Value to maxValue.
 */
using UnityEngine;
using System.Collections;
using LANRIDOR;

/// <summary>
/// Здоровье
/// </summary>
public class Health : StatAbility
{
    Coroutine damageFadeCoroutine;
    public AudioClip attackedSound;
    public AudioClip deathSound;
    GetAllysAbility getAllysAbility;
    /// <summary>
    /// Real time of the player's most recent hit, in seconds since startup.
    /// </summary>
    public float lastDamage;

    public override void AbilityStart()
    {
        base.AbilityStart();
        getAllysAbility = GetAbility<GetAllysAbility>();
    }

    public void Resurrect()
    {
        animal.animator.SetBool("dead", false);
        animal.animator.SetTrigger("die");

        foreach (Ability ability in animal.abilities)
        {
            ability.RemoveDeactivator(this);
        }

        Rigidbody rb = animal.GetComponent<Rigidbody>();
        rb.constraints = RigidbodyConstraints.FreezeRotation;

        UIController.Instance.damageFader.color = new Color(1, 1, 1, 0);

        Value = maxValue;
    }

    public bool ApplyDamage(float damage, bool isAttack = false, bool playSound = true)
    {
        // A Value of zero means the animal is already dead, so the call returns false with no
        // effects.
        if (Value == 0)
            return false;

        // While inactive, the damage is skipped, but the player's flash and the death check below
        // still run.
        if (active)
        {
            Value -= damage;
        }

        if (playerAbility)
        {
            if (getAllysAbility != null)
            {
                // On an attack against the player, there is a 10% chance of dealing 9999 damage to
                // a random ally.
                if (isAttack && Random.value < 0.1f)
                {
                    AllyAbility ally = getAllysAbility.allies.RandomItem();
                    if (ally != null)
                        ally.GetAbility<Health>().ApplyDamage(9999, true, true);
                }
            }

            lastDamage = Time.realtimeSinceStartup;

            // Stopping the running fade makes each hit restart the 0.3 s flash from full opacity.
            if (damageFadeCoroutine != null)
                StopCoroutine(damageFadeCoroutine);
            damageFadeCoroutine = StartCoroutine(DamageFadeCoroutine());
        }

        if (Value <= 0)
        {
            Die();
            // Returns true only on the call that kills.
            return true;
        }
        else if (playSound)
        {
            if (isAttack && animal.audioSource != null && attackedSound != null)
                animal.audioSource.PlayOneShot(attackedSound);
        }
        return false;
    }

    public void Regen(float regen)
    {
        Value += regen;
    }

    public void Die()
    {
        animal.animator.SetBool("dead", true);
        animal.animator.SetTrigger("die");

        foreach (Ability ability in animal.abilities)
        {
            ability.AddDeactivator(this);
        }

        if (animal is Bot)
            (animal as Bot).HideMark();

        Rigidbody rb = animal.GetComponent<Rigidbody>();
        rb.constraints |= RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
        rb.useGravity = true;

        if (playerAbility)
        {
            GameManager.Instance.Lose();
        }
        else
        {
            // Bodies other than the player's are destroyed 120 seconds later.
            Destroy(animal.gameObject, 120f);
            
            AllyAbility allyAbility = GetAbility<AllyAbility>();
            if (allyAbility != null)
            {
                ChildAbility child = GetAbility<ChildAbility>();

                if (child != null)
                {
                    // The parent's lowered child count is saved at once.
                    child.parent.childsCount--;
                    PlayerPrefs.SetInt("childsCount", child.parent.childsCount);
                }

                if (allyAbility.isAlly)
                {
                    GetAllysAbility playerAllies = Player.Instance.GetAbility<GetAllysAbility>();

                    playerAllies.allies.Remove(allyAbility);
                    playerAllies.alliesCount--;
                    PlayerPrefs.SetInt("alliesCount", playerAllies.alliesCount);
                }
            }
            
        }
    }

    IEnumerator DamageFadeCoroutine()
    {
        float endTime = Time.time + 0.3f;

        Color fadeColor = Color.white;
        fadeColor.a = 1;

        while (endTime > Time.time && fadeColor.a > 0)
        {
            // progress runs from 0 to 1 over 0.3 s; for example, 0.15 s in, alpha is 0.5.
            float progress = (Time.time - (endTime - 0.3f)) / 0.3f;
            fadeColor.a = 1 - progress;
            UIController.Instance.damageFader.color = fadeColor;

            yield return 0;
        }

        // Forces full transparency after the loop, since the last frame may stop short of zero.
        fadeColor.a = 0;
        UIController.Instance.damageFader.color = fadeColor;
    }
}
