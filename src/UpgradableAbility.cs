/*
 * One row of the ability shop. In Awake it finds its ability on the player by type name, and its
 * buy button passes the row's index to the shop's Upgrade.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Строка магазина способностей
/// </summary>
public class UpgradableAbility : MonoBehaviour
{
    public Text nameText;
    public Text priceText;
    public GameObject buyButton;
    public LevelBar bar = new LevelBar();
    public int[] levelsPrices;
    public string abilityTypeName;

    [HideInInspector]
    public AbilitiesShop shop;
    [HideInInspector]
    public int index;
    [HideInInspector]
    public Ability ability;

    public void Awake()
    {
        ability = Player.Instance.GetComponent(abilityTypeName) as Ability;
    }

    //Кнопка покупки
    public void Buy()
    {
        shop.Upgrade(index);
    }
}
