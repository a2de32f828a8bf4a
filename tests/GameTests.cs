/*
 * Tests the game's shop, bot spawning, balance loading, health, sprint and test panel by loading
 * scene 0 and advancing whole frames through Engine.RunFrame. Every test starts with Load, which
 * wipes saved prefs and restores the sheet folder and frame time that other tests change. Frames
 * then runs the update loop and hands back a scene to assert on. The tests share static state
 * (PlayerPrefs, singletons, Scene.Current), so they need the serial run that the assembly
 * attribute sets up.
 */
using System.IO;
using System.Linq;
using LANRIDOR;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads the example's scene afresh, as the program does, and drives it frame by frame.
public class GameTests
{
    /// <summary>
    /// Captured once when the class is first used, before any test changes it. Load writes it back
    /// because one test points the sheets at a temporary folder.
    /// </summary>
    static readonly string sheets = LANRIDORCloud.sheetsFolder;
    /// <summary>
    /// Kept for the same reason: one test sets each frame to a full second, and the next test must
    /// not inherit that.
    /// </summary>
    static readonly float frameTime = Engine.frameTime;

    /// <summary>
    /// Order matters here: prefs are cleared and globals restored before LoadScene, so the new
    /// scene starts from an empty save.
    /// </summary>
    static Scene Load()
    {
        PlayerPrefs.DeleteAll();
        LANRIDORCloud.sheetsFolder = sheets;
        Engine.frameTime = frameTime;
        // Scene.Build is installed as the builder so that LoadScene(0) yields the scene whose
        // members the tests read.
        SceneManager.sceneBuilder = Scene.Build;
        SceneManager.LoadScene(0);
        return Scene.Current;
    }

    /// <summary>
    /// Passing the scene returns that same object. Omitting it returns Scene.Current after the
    /// frames have run, which is the only way to get the scene that a reload replaced.
    /// </summary>
    static Scene Frames(int count, Scene scene = null)
    {
        for (int i = 0; i < count; i++)
            Engine.RunFrame();
        return scene ?? Scene.Current;
    }

    /// <summary>
    /// Compares squared distances to avoid a square root. With min 5 and max 10, a bot 7 away gives
    /// 49, which lies strictly between 25 and 100. Both bounds are exclusive.
    /// </summary>
    static bool InRing(Bot bot, Scene s)
    {
        float sqrDistance = (bot.transform.position - s.player.transform.position).sqrMagnitude;
        float min = s.botManager.minBotSpawnDistance, max = s.botManager.maxBotSpawnDistance;
        return sqrDistance > min * min && sqrDistance < max * max;
    }

    [Fact]
    public void ShopLoadsSavedLevelsAndPricesAtStartAndOnOpen()
    {
        Load();
        // Levels are written after Load and before the first frames, so the values checked below
        // show they are read when the shop starts.
        PlayerPrefs.SetInt("Ability_Health_skin0_level", 3);
        PlayerPrefs.SetInt("Ability_Endurance_skin0_level", 1);
        var s = Frames(2);
        Assert.Equal(3, s.health.level);
        // Level 3 gives 160, and level 1 gives 120 in the next test, while a fresh player has 100:
        // each level adds 20.
        Assert.Equal(160, s.health.Value);
        Assert.False(s.rows[0].buyButton.activeSelf);
        Assert.Equal("200", s.rows[1].priceText.text);
        Assert.Equal("Sprint", s.rows[2].nameText.text);
        Assert.False(s.allies.active);

        PlayerPrefs.SetInt("Ability_Endurance_skin0_level", 2);
        // OnOpen reads the saved level again, so the later write shows up as level 2 and the price
        // rises from 200 to 400.
        s.shop.OnOpen();
        Assert.Equal(2, s.endurance.level);
        Assert.Equal("400", s.rows[1].priceText.text);
    }

    [Fact]
    public void UpgradeTakesThePriceRefillsTheStatAndSavesTheLevel()
    {
        var s = Frames(2, Load());
        s.testPanel.AddMoney(150);
        s.health.Value = 50;
        s.rows[0].Buy();
        Assert.Equal(1, s.health.level);
        // The 150 added minus a 100 price leaves 50. The stat is also refilled to its new maximum,
        // 120, not merely raised.
        Assert.Equal(50, s.gameManager.Money);
        Assert.Equal(120, s.health.Value);
        Assert.Equal(1, PlayerPrefs.GetInt("Ability_Health_skin0_level"));

        // The remaining 50 does not cover the next price, so level and money stay the same.
        s.rows[0].Buy();
        Assert.Equal(1, s.health.level);
        Assert.Equal(50, s.gameManager.Money);
    }

    [Fact]
    public void ShopKeepsLevelsPerSkinWithTheBaseUpgradeOffsetAndStopsAtTheTop()
    {
        var s = Load();
        PlayerPrefs.SetInt("Ability_Health_skin1_level", 1);
        // Skin 1 has minValue 1. With baseUpgrade on, the saved level 1 is shown as level 2,
        // offset by that minimum.
        SkinsShop.Instance.skins = new[] { new SkinsShop.Skin(), new SkinsShop.Skin { minValue = 1, maxValue = 3 } };
        SkinsShop.Instance.selectedSkin = 1;
        s.shop.baseUpgrade = true;
        Frames(2);
        Assert.Equal(2, s.health.level);

        s.testPanel.AddMoney(1000);
        s.rows[0].Buy();
        s.rows[0].Buy();
        Assert.Equal(3, s.health.level);
        // Only one purchase of 400 goes through. The second one stops at maxValue 3, leaving 600
        // of the 1000.
        Assert.Equal(600, s.gameManager.Money);
        // The saved value is the shown level minus the offset (3 - 1 = 2), stored under the skin 1
        // key. The skin 0 key is untouched.
        Assert.Equal(2, PlayerPrefs.GetInt("Ability_Health_skin1_level"));
        Assert.Equal(0, PlayerPrefs.GetInt("Ability_Health_skin0_level"));
        Assert.False(s.rows[0].buyButton.activeSelf);
    }

    [Fact]
    public void AMissingPriceRowKeepsTheRowsNameAndPrices()
    {
        string folder = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(Path.Combine(folder, "balance"));
        File.Copy(Path.Combine(sheets, "balance", "Abilities.csv"), Path.Combine(folder, "balance", "Abilities.csv"));
        // The price sheet has a row for HP only, so the Endurance row has no price data.
        File.WriteAllText(Path.Combine(folder, "balance", "AbilitiesShop.csv"), "name,prices\nHP,5\n");
        var s = Load();
        // Set after Load, which puts back the default folder, and before the frames that read the
        // sheets.
        LANRIDORCloud.sheetsFolder = folder;
        Frames(2);
        Assert.Equal("HP", s.rows[0].nameText.text);
        Assert.Equal(new[] { 5 }, s.rows[0].levelsPrices);
        Assert.Equal("Endurance", s.rows[1].nameText.text);
        // A row missing from the price sheet keeps its own name, gets no prices and hides its buy
        // button.
        Assert.Empty(s.rows[1].levelsPrices);
        Assert.False(s.rows[1].buyButton.activeSelf);
    }

    [Fact]
    public void BotsStandInTheRingAndFarOnesMakeRoomForNewOnes()
    {
        var s = Frames(5, Load());
        var bots = s.botManager.bots.ToList();
        Assert.Equal(s.botManager.maxActiveBots, bots.Count);
        Assert.All(bots, bot => Assert.True(InRing(bot, s)));
        Assert.Equal(s.botManager.allysCount, s.allies.allies.Count);

        s.player.transform.position = new Vector3(500, 0, 0);
        Frames(60);
        // Destroyed bots compare equal to null under Unity's equality, so every bot from the first
        // batch has been removed.
        Assert.All(bots, bot => Assert.True(bot == null));
        Assert.NotEmpty(s.botManager.bots);
        Assert.All(s.botManager.bots, bot => Assert.True(InRing(bot, s)));
        // Ordering both sides by hash code compares them as sets: the points the live bots use are
        // exactly the points marked as taken.
        Assert.Equal(s.botManager.bots.Select(bot => bot.spawnPoint).OrderBy(p => p.GetHashCode()),
            s.botManager.spawnedTransforms.OrderBy(p => p.GetHashCode()));
    }

    [Fact]
    public void BotsSpawnOnlyStrictlyInsideTheRingOnePerPointAndARemovedBotFreesItsPoint()
    {
        var s = Load();
        // The cap is raised so that the number of spawn points, not the bot limit, decides how
        // many bots appear.
        s.botManager.maxActiveBots = 10000;
        Frames(20);
        s.player.transform.position = new Vector3(10000, 0, 0);
        Frames(250);
        Assert.Empty(s.botManager.bots);
        s.player.transform.position = new Vector3(0, 0, 0);
        Frames(250);
        var points = s.botManager.bots.Select(bot => bot.spawnPoint).ToList();
        Assert.NotEmpty(points);
        // No two bots share a spawn point.
        Assert.Equal(points.Count, points.Distinct().Count());
        Assert.All(s.botManager.bots, bot => Assert.True(InRing(bot, s)));

        var removed = s.botManager.bots[0];
        // Object resolves to UnityEngine.Object here. The frame that follows lets the destruction
        // take effect before the checks.
        Object.Destroy(removed.gameObject);
        Frames(1);
        Assert.DoesNotContain(removed, s.botManager.bots);
        Assert.DoesNotContain(removed.spawnPoint, s.botManager.spawnedTransforms);
    }

    [Fact]
    public void BalanceComesFromTheSheets()
    {
        Frames(2, Load());
        var food = CloudHelper.Instance.foodPrefabs;
        Assert.Equal(2, food.Count);
        Assert.Equal((10f, 20f, false), (food[0].healthRestore, food[0].satietyRestore, food[0].isSpecial));
        Assert.Equal((30f, 50f, true), (food[1].healthRestore, food[1].satietyRestore, food[1].isSpecial));
        Assert.Equal(25, GameManager.Instance.standartReward);
        Assert.Equal(1000, GameManager.Instance.paidVersionStartMoney);
        var rewards = GameRewardsController.Instance.rewards;
        Assert.Equal(new[] { ("Kill", 10), ("Quest", 50) }, rewards.Select(r => (r.name, r.value)));
    }

    [Fact]
    public void CloudHelperReadsNothingWithoutASheetIdAndUpdatesRewardsByName()
    {
        Frames(2, Load());
        var rewards = GameRewardsController.Instance.rewards;
        rewards[0].value = 1;
        // With no sheet id, LoadData leaves the edited reward value as it was.
        GameManager.balanceSheetId = null;
        CloudHelper.Instance.LoadData();
        Assert.Equal(1, rewards[0].value);

        GameManager.balanceSheetId = "balance";
        CloudHelper.Instance.LoadData();
        Assert.Equal(new[] { ("Kill", 10), ("Quest", 50) }, rewards.Select(r => (r.name, r.value)));
    }

    [Fact]
    public void HealthTakesDamageFlashesDiesAndResurrects()
    {
        var s = Frames(2, Load());
        var fader = UIController.Instance.damageFader;
        s.health.ApplyDamage(30);
        Assert.Equal(70, s.health.Value);
        // The fader shows at full alpha at once and is back to 0 within 20 frames.
        Assert.Equal(1, fader.color.a);
        Frames(20);
        Assert.Equal(0, fader.color.a);
        s.health.Regen(10);
        Assert.Equal(80, s.health.Value);

        // A lethal hit ends the game, sets the animator's dead flag and turns off every player
        // ability.
        Assert.True(s.health.ApplyDamage(1000));
        Assert.True(s.gameManager.lost);
        Assert.True(s.player.animator.GetBool("dead"));
        Assert.All(s.player.abilities, ability => Assert.False(ability.active));

        s.health.Resurrect();
        Assert.Equal(100, s.health.Value);
        Assert.True(s.health.active);
        Assert.Equal(RigidbodyConstraints.FreezeRotation, s.player.GetComponent<Rigidbody>().constraints);
    }

    [Fact]
    public void HealthIgnoresDamageAtZeroAndWhileDeactivated()
    {
        var s = Frames(2, Load());
        // The test instance serves as the deactivator key, and the same object is removed again
        // below.
        s.health.AddDeactivator(this);
        Assert.False(s.health.ApplyDamage(30));
        Assert.Equal(100, s.health.Value);
        s.health.RemoveDeactivator(this);

        s.health.Value = 0;
        // Damage at zero health is refused and does not count as losing.
        Assert.False(s.health.ApplyDamage(30));
        Assert.False(s.gameManager.lost);
    }

    [Fact]
    public void ADeadBotHidesItsMarkAndItsCorpseGoesAfter120Seconds()
    {
        var s = Frames(2, Load());
        var bot = s.botManager.bots[0];
        Assert.True(bot.GetAbility<Health>().ApplyDamage(1000));
        Assert.False(bot.mark.activeSelf);
        Assert.False(s.gameManager.lost);

        // Each frame now counts as one second. The corpse is still there after 118 seconds and
        // gone by 121, matching the 120-second limit.
        Engine.frameTime = 1;
        Frames(118);
        Assert.True(bot != null);
        Frames(3);
        Assert.True(bot == null);
        Assert.DoesNotContain(bot, s.botManager.bots);
    }

    [Fact]
    public void AnAttackMayKillARandomAllyWhoseLossIsSaved()
    {
        var s = Frames(2, Load());
        // Losing an ally on an attack is random, so zero-damage attacks repeat until one ally is
        // lost, with at most 500 tries.
        for (int i = 0; i < 500 && s.allies.allies.Count == 5; i++)
            s.health.ApplyDamage(0, true);
        Assert.Equal(4, s.allies.allies.Count);
        Assert.Equal(4, PlayerPrefs.GetInt("alliesCount"));
    }

    [Fact]
    public void SprintSpeedsUpDrainsEnduranceAndReleasesItselfAtZero()
    {
        var s = Frames(2, Load());
        // A null event is enough to press the button.
        s.sprintButton.OnPointerDown(null);
        Assert.Equal(1.5f, s.move.speedMultiplyer, 3);
        Frames(100);
        // Endurance starts at 50, the value Refill restores in a later test. About 20 drains pass
        // after 100 frames.
        Assert.InRange(s.endurance.Value, 25, 35);
        Frames(200);
        Assert.Equal(0, s.endurance.Value);
        Assert.False(s.sprint.active);
        Assert.Equal(1, s.move.speedMultiplyer, 3);
        // Once endurance is empty, sprint switches itself off, restores the speed and disables its
        // button.
        Assert.False(s.sprint.button.interactable);
    }

    [Fact]
    public void SprintIsRefusedWithoutEnduranceAndDisableRestoresTheSpeedOnce()
    {
        var s = Frames(2, Load());
        s.endurance.Value = 0;
        s.sprint.Enable();
        Assert.False(s.sprint.active);

        s.endurance.Value = 50;
        s.sprint.Enable();
        s.sprint.Disable();
        // A second Disable must not lower the speed again, so the multiplier stays at 1.
        s.sprint.Disable();
        Assert.Equal(1, s.move.speedMultiplyer, 3);

        s.health.ApplyDamage(1000);
        s.sprint.Enable();
        // While the player is dead, sprint requests leave the speed and the active flag unchanged
        // once the player is resurrected.
        s.sprint.Enable();
        s.sprint.Disable();
        s.health.Resurrect();
        Assert.Equal(1, s.move.speedMultiplyer, 3);
        Assert.False(s.sprint.active);
    }

    [Fact]
    public void TestPanelAddsMoneyRefillsAndClearsTheProgress()
    {
        var s = Frames(2, Load());
        s.testPanel.AddMoney(150);
        Assert.Equal(150, s.gameManager.Money);
        s.endurance.Value = 10;
        s.testPanel.Refill(s.endurance);
        Assert.Equal(50, s.endurance.Value);

        s.rows[0].Buy();
        s.testPanel.ClearPlayerPrefs();
        // Clearing prefs reloads the scene during the next frame. The old player is destroyed, and
        // the new scene starts with no money and level 0.
        var reloaded = Frames(1);
        Assert.NotSame(s, reloaded);
        Assert.True(s.player == null);
        Assert.Equal(0, reloaded.gameManager.Money);
        Assert.Equal(0, reloaded.health.level);
    }
}
