/*
 * Builds in code the objects and inspector values that the game's scripts expect, and keeps
 * handles to the ones the host drives and reports on. Build makes the GameManager with its helper
 * components, the player with its abilities and the sprint button wired to the sprint ability. It
 * also makes the two shops with one upgrade row per stat, the bot manager with a waypoint grid and
 * two ally points, and the bot and ally prefabs. No script message runs during Build: Awake and
 * Start wait for the next RunFrame. Status renders money, stats, bots and shop rows as text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANRIDOR;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The game's scene as the Unity editor holds it, built in code, with the inspector's values.
/// </summary>
public class Scene
{
    /// <summary>
    /// Each Build sets this, so after a reload it points at the new scene.
    /// </summary>
    public static Scene Current;

    public GameManager gameManager;
    public NotFinalVersionAddMoney testPanel;
    public Player player;
    public Health health;
    public Endurance endurance;
    public MoveAbility move;
    public SprintAbility sprint;
    public GetAllysAbility allies;
    public EventTrigger sprintButton;
    public AbilitiesShop shop;
    public UpgradableAbility[] rows;
    public BotManager botManager;

    /// <summary>
    /// Reuses a T the object already has, which is how Add&lt;Transform&gt; returns the Transform
    /// made in the GameObject constructor instead of adding a second one.
    /// </summary>
    static T Add<T>(string name, Transform parent = null) where T : Component, new()
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    public static void Build(int level)
    {
        var s = Current = new Scene();
        // Set before any Awake because Animal.Awake reads the Abilities sheet by this id; with a
        // null id every ability keeps its defaults.
        GameManager.balanceSheetId = "balance";

        s.gameManager = Add<GameManager>("GameManager");
        var manager = s.gameManager.gameObject;
        var cloud = manager.AddComponent<CloudHelper>();
        cloud.loadFoodParameters = true;
        // Engine.Asset takes the food templates out of the live scene, so they get no messages and
        // FindObjectOfType does not see them.
        cloud.foodPrefabs = new List<Food> { Engine.Asset(Add<Food>("Apple")), Engine.Asset(Add<Food>("Meat")) };
        manager.AddComponent<GameRewardsController>();
        manager.AddComponent<UIController>().damageFader = Add<Image>("DamageFader");
        s.testPanel = manager.AddComponent<NotFinalVersionAddMoney>();

        // All the player's abilities sit on this one object because Animal.Awake collects them
        // with GetComponents on its own object.
        var player = new GameObject("Player");
        s.player = player.AddComponent<Player>();
        s.health = player.AddComponent<Health>();
        s.endurance = player.AddComponent<Endurance>();
        s.move = player.AddComponent<MoveAbility>();
        s.sprint = player.AddComponent<SprintAbility>();
        s.allies = player.AddComponent<GetAllysAbility>();
        player.AddComponent<Animator>();
        player.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        player.AddComponent<AudioSource>();

        s.sprint.button = Add<Button>("SprintButton");
        s.sprintButton = s.sprint.button.gameObject.AddComponent<EventTrigger>();
        // The host's sprint command calls these handlers, which turn pointer down and up into the
        // sprint ability's Enable and Disable.
        s.sprintButton.pointerDown = e => s.sprint.Enable();
        s.sprintButton.pointerUp = e => s.sprint.Disable();

        Add<SkinsShop>("SkinsShop").skins = new[] { new SkinsShop.Skin { minValue = 1, maxValue = 3 } };
        s.shop = Add<AbilitiesShop>("AbilitiesShop");
        s.shop.useCloudData = true;
        // Each row is a child of the shop with its own name, price text and buy button, and in its
        // Awake it finds its ability on the player by this type name.
        s.rows = new[] { "Health", "Endurance", "SprintAbility" }.Select(ability =>
        {
            var row = Add<UpgradableAbility>(ability, s.shop.transform);
            row.abilityTypeName = ability;
            row.nameText = Add<Text>("Name", row.transform);
            row.nameText.text = ability;
            row.priceText = Add<Text>("Price", row.transform);
            row.buyButton = Add<Button>("Buy", row.transform).gameObject;
            row.levelsPrices = new int[0];
            return row;
        }).ToArray();
        Add<BuyableAbility>("Allies", s.shop.transform).ability = s.allies;

        s.botManager = Add<BotManager>("BotManager");
        s.botManager.bots = new List<Bot>();
        s.botManager.spawnedTransforms = new List<Transform>();
        s.botManager.wayPointsContainer = new GameObject("WayPoints").transform;
        // Makes a grid of waypoints every 25 units from -600 to 600 on x and z, 49 by 49, which is
        // 2401 in all.
        for (int x = -600; x <= 600; x += 25)
            for (int z = -600; z <= 600; z += 25)
                Add<Transform>("WayPoint", s.botManager.wayPointsContainer).position = new Vector3(x, 0, z);
        s.botManager.allysPointsContainer = new GameObject("AllyPoints").transform;
        // The two ally points sit at x 5 and x -5, both at z 5.
        Add<Transform>("AllyPoint", s.botManager.allysPointsContainer).position = new Vector3(5, 0, 5);
        Add<Transform>("AllyPoint", s.botManager.allysPointsContainer).position = new Vector3(-5, 0, 5);

        var prefabs = Add<GamePrefabs>("GamePrefabs");
        prefabs.bots = new[] { BotPrefab("Bot", false) };
        prefabs.allys = new[] { BotPrefab("Ally", true) };
    }

    /// <summary>
    /// Makes a bot or ally template with health, an animator, a rotation-locked rigidbody and a map
    /// mark child, and an ally also gets an AllyAbility marked as ally. Engine.Asset takes the bot
    /// and its mark out of the live scene, so the template only serves as an original to clone.
    /// </summary>
    static Bot BotPrefab(string name, bool ally)
    {
        var bot = Add<Bot>(name);
        bot.gameObject.AddComponent<Health>();
        bot.gameObject.AddComponent<Animator>();
        bot.gameObject.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        if (ally)
            bot.gameObject.AddComponent<AllyAbility>().isAlly = true;
        bot.mark = new GameObject("Mark");
        bot.mark.transform.parent = bot.transform;
        return Engine.Asset(bot);
    }

    public string Status()
    {
        // Distances count all three axes, and DefaultIfEmpty makes Min and Max print 0 when there
        // are no bots, where Min on an empty sequence would throw.
        var distances = botManager.bots.Select(b => MathF.Sqrt((b.transform.position - player.transform.position).sqrMagnitude)).DefaultIfEmpty();
        // Stats show at most one decimal, so a health of 87.24 out of 100 reads 87.2/100. A row
        // whose buy button is hidden reads top level, and its level is that of the ability the row
        // found on the player.
        return $"money {gameManager.Money} | health {health.Value:0.#}/{health.maxValue:0.#} | endurance {endurance.Value:0.#}/{endurance.maxValue:0.#}"
            + $" | speed x{move.speedMultiplyer:0.##} | sprint {(sprint.active ? "on" : "off")}, button {(sprint.button.interactable ? "" : "not ")}interactable"
            + $"\nbots {botManager.bots.Count} at {distances.Min():0}-{distances.Max():0} from the player | allies {allies.allies.Count}"
            + string.Concat(rows.Select(r => $"\n  {r.nameText.text}: level {r.ability.level}/{r.bar.MaxValue}, "
                + (r.buyButton.activeSelf ? "next " + r.priceText.text : "top level")));
    }
}
