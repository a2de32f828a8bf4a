using UnityEngine;

/// <summary>
/// Способность, которую покупают один раз
/// </summary>
public class BuyableAbility : MonoBehaviour
{
    public Ability ability;
    public bool bought;
}
