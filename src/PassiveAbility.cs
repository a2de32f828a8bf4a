/*
 * Calls Act every refreshTime seconds of game time, from a coroutine that AbilityStart starts.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Способность, действующая каждые refreshTime секунд
/// </summary>
public class PassiveAbility : Ability
{
    public float refreshTime = 0.5f;

    public override void AbilityStart()
    {
        base.AbilityStart();
        StartCoroutine(ActCoroutine());
    }

    IEnumerator ActCoroutine()
    {
        while (true)
        {
            float actTime = Time.time + refreshTime;
            // With 0.5 s and 0.02 s frames, Act comes about every 25 frames.
            while (Time.time < actTime)
                yield return 0;
            Act();
        }
    }
}
