/*
 * Runs a shop panel that upgrades and sells abilities separately for each skin. Initialize
 * collects the UpgradableAbility and BuyableAbility children, including inactive ones, can
 * overwrite their names and prices from a cloud sheet named after this GameObject, and loads saved
 * state. OnOpen picks up the selected skin again and reloads, Upgrade charges the next level's
 * price and saves, and UpdateScreen redraws bars and buttons every frame. Saved keys join the
 * ability's full type name with the selected skin index, so each skin keeps its own levels and
 * purchases. With baseUpgrade set, stored levels are offset by the skin's minValue and capped by
 * its maxValue instead of by the price list length.
 */
using UnityEngine;
using System.Linq;
using LANRIDOR;

public class AbilitiesShop : ShopPanel
{
    /// <summary>
    /// Filled by the Instance getter after the first scene search and reused after that.
    /// </summary>
    static AbilitiesShop instance;

    [Header("Подгружать значения из облака (лист по имени gameObject'а")]
    public bool useCloudData;

    public bool baseUpgrade;

    UpgradableAbility[] upgradableAbilities;
    BuyableAbility[] buyableAbilities;
    /// <summary>
    /// One flag per upgradable ability, set once its StatAbility has been refilled to max after
    /// loading, so later reloads on each OnOpen do not refill it again.
    /// </summary>
    bool[] playerPrefsIsLoaded;

    public static AbilitiesShop Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType<AbilitiesShop>();

            return instance;
        }
    }

    SkinsShop.Skin skin;
    int selectedSkin;

    public override void OnOpen()
    {
        // Does nothing until Initialize has run, because the ability arrays are still null before
        // then.
        if (!initialized)
            return;

        SkinsShop skinShop = SkinsShop.Instance;
        if (skinShop == null)
            Debug.LogError("Магазин скинов не инициализировался!");
        selectedSkin = skinShop.selectedSkin;
        skin = skinShop.skins[selectedSkin];

        LoadPlayerPrefs();
        UpdateScreen();
    }

    public override void Initialize()
    {
        if (!initialized)
        {
            initialized = true;
            upgradableAbilities = GetComponentsInChildren<UpgradableAbility>(true);
            
            UpgradableCloudData[] cloudData = null;
            if (useCloudData)
                cloudData = LANRIDORCloud.ReadSheet<UpgradableCloudData>(GameManager.balanceSheetId, name);
            playerPrefsIsLoaded = new bool[upgradableAbilities.Length];
            for (int i = 0; i < upgradableAbilities.Length; i++)
            {
                if (cloudData != null)
                {
                    // A sheet with fewer rows than children logs an error, and the extra abilities
                    // keep the name and prices set in the scene.
                    if (cloudData.Length > i)
                    {
                        upgradableAbilities[i].nameText.text = cloudData[i].name;
                        upgradableAbilities[i].levelsPrices = cloudData[i].Prices();
                    }
                    else
                    {
                        Debug.LogError("Не хватает цен в облаке! Магазин " + name + " абилка " + upgradableAbilities[i].abilityTypeName);
                    }
                }
                playerPrefsIsLoaded[i] = false;
                upgradableAbilities[i].shop = this;
                // index is the ability's position in upgradableAbilities, the same position
                // Upgrade looks up.
                upgradableAbilities[i].index = i;
                // Awake is called by hand so each child is set up here, before LoadPlayerPrefs
                // reads its ability field.
                upgradableAbilities[i].Awake();
            }

            buyableAbilities = GetComponentsInChildren<BuyableAbility>(true);
            SkinsShop skinShop = SkinsShop.Instance;
            selectedSkin = skinShop.selectedSkin;
            skin = skinShop.skins[selectedSkin];
            LoadPlayerPrefs();
        }
    }

    string AbilityName(Ability ability, int skin)
    {
        if (ability == null)
            Debug.LogError("В магазине лишняя абилка!");
        return "Ability_" + ability.GetType().FullName + "_skin" + skin;
    }

    void LoadPlayerPrefs()
    {
        // Saved levels leave out the base. With baseUpgrade and minValue 3, a stored 2 becomes
        // level 5, and a missing key reads as 0, giving level 3.
        int baseAdd = baseUpgrade ? skin.minValue : 0;
        foreach (UpgradableAbility ability in upgradableAbilities)
        {
            if (ability.ability == null)
                ability.Awake();

            int level = PlayerPrefs.GetInt(AbilityName(ability.ability, selectedSkin) + "_level");
            ability.ability.level = level + baseAdd;
            ability.ability.UpdateLevel();
            StatAbility stat = ability.ability as StatAbility;
            // IndexOf returns the loop's current position, which is used to look up the one-time
            // refill flag.
            int index = upgradableAbilities.ToList().IndexOf(ability);
            if (stat != null && !playerPrefsIsLoaded[index])
            {
                stat.UpdateToMaxValue();
                playerPrefsIsLoaded[index] = true;
            }
        }

        foreach (BuyableAbility ability in buyableAbilities)
        {
            ability.bought = PlayerPrefs.GetInt(AbilityName(ability.ability, selectedSkin) + "_bought") != 0;
            // Abilities that have not been bought get this shop as a deactivator; bought ones get
            // nothing added here.
            if (!ability.bought)
                ability.ability.AddDeactivator(this);
        }
    }

    void SavePlayerPrefs()
    {
        // Subtracts the same base that LoadPlayerPrefs adds, so loading after a save gives back
        // the same level.
        int baseAdd = baseUpgrade ? skin.minValue : 0;
        foreach (UpgradableAbility ability in upgradableAbilities)
        {
            PlayerPrefs.SetInt(AbilityName(ability.ability, selectedSkin) + "_level", ability.ability.level - baseAdd);
        }

        foreach (BuyableAbility ability in buyableAbilities)
        {
            PlayerPrefs.SetInt(AbilityName(ability.ability, selectedSkin) + "_bought", ability.bought ? 1 : 0);
        }
    }

    public void Upgrade(int index)
    {
        UpgradableAbility ability = upgradableAbilities[index];
        Ability abilityObj = ability.ability;
        // The cap is the skin's maxValue with baseUpgrade, otherwise one level per price entry.
        // With three prices, levels 0 to 2 can be bought up, reaching level 3.
        if (abilityObj.level < (baseUpgrade ? skin.maxValue : ability.levelsPrices.Length))
        {
            // The price is indexed by the current level, so levelsPrices[0] buys level 1. Nothing
            // changes if Buy returns false.
            if (GameManager.Instance.Buy(ability.levelsPrices[abilityObj.level]))
            {
                GBNHZshow.Instance.Show("upgrade");
                abilityObj.level++;
                LANRIDORFlurry.Instance.pSetEventNameKeyVal("Upgrade", ability.nameText.text, abilityObj.level.ToString());
                abilityObj.UpdateLevel();
                StatAbility stat = abilityObj as StatAbility;

                if (stat != null)
                {
                    // Refills the stat to its new maximum after the level rises.
                    stat.UpdateToMaxValue();
                }
                // Saves only after a successful purchase.
                SavePlayerPrefs();
            }
        }
        // Redraws whether or not the purchase went through.
        UpdateScreen();
    }

    void Update()
    {
        UpdateScreen();
    }

    void UpdateScreen()
    {
        foreach (UpgradableAbility ability in upgradableAbilities)
        {
            Ability abilityObj = ability.ability;

            ability.bar.Fill = abilityObj.level;
            ability.bar.MaxValue = baseUpgrade ? skin.maxValue : ability.levelsPrices.Length;

            // At the cap the buy button and price are hidden; otherwise the price shown is the one
            // for the next level.
            if (abilityObj.level >= (baseUpgrade ? skin.maxValue : ability.levelsPrices.Length))
            {
                ability.buyButton.SetActive(false);
                ability.priceText.gameObject.SetActive(false);
            }
            else
            {
                ability.buyButton.SetActive(true);
                ability.priceText.gameObject.SetActive(true);
                ability.priceText.text = ability.levelsPrices[abilityObj.level].ToString();
            }
        }
    }
}
