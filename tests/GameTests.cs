/*
 * Drives the game end to end through text commands and checks what players see, what is saved and
 * what gets printed. The constructor resets payment, clears saved preferences and restarts the
 * game before each test. Run feeds commands to the host and captures console output, and the
 * lookup helpers read scene objects by name. Tests share static game and console state, so they
 * run one after another and each starts from a fresh host.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Pays for every purchase: set by the tests alone.
class PaidPayment : Payment
{
    /// <summary>
    /// Returns true for any product id, so shop and in-app grants go through once a test assigns
    /// this to Payment.service.
    /// </summary>
    public override bool Charge(string productId) { return true; }
}

public class GameTests
{
    /// <summary>
    /// Each press moves one panel forward from the main menu: once to car selection, twice to level
    /// selection, three times loads the race scene.
    /// </summary>
    const string Race = "click BottomBar Button_Race_Clicked";
    /// <summary>
    /// From level 1 this wraps back to the last level, shown as Level 10.
    /// </summary>
    const string LastLevel = "click LevelSelection PreviousLevel";

    /// <summary>
    /// xUnit builds a new instance for every test, so this reset runs before each one; Host.Start
    /// comes last so startup sees the cleared preferences and default payment.
    /// </summary>
    public GameTests()
    {
        Payment.service = new Payment();
        PlayerPrefs.DeleteAll();
        Host.Start();
    }

    /// <summary>
    /// Returns only what the given commands printed, in order, so asserts can match log lines such
    /// as "Ad shown".
    /// </summary>
    static string Run(params string[] commands)
    {
        StringWriter output = new StringWriter();
        TextWriter console = System.Console.Out;
        System.Console.SetOut(output);
        // The finally restores the real console even when a command throws, so later tests do not
        // write into a dead buffer.
        try { foreach (string command in commands) Host.Do(command); }
        finally { System.Console.SetOut(console); }
        return output.ToString();
    }

    // The newest object of that name, or a path below it.
    static GameObject Obj(string path)
    {
        // Splits at the first slash only, so "3/Image_Status/Text_Price" finds the newest "3" and
        // then hands "Image_Status/Text_Price" to Transform.Find.
        string[] parts = path.Split('/', 2);
        GameObject g = Engine.objects.FindLast(o => o.name == parts[0]);
        return parts.Length == 1 ? g : g.transform.Find(parts[1]).gameObject;
    }

    /// <summary>
    /// Paths are separated by spaces and the texts are joined the same way, so no path here may
    /// contain a space.
    /// </summary>
    static string Texts(string paths) { return string.Join(" ", paths.Split(' ').Select(p => Obj(p).GetComponent<Text>().text)); }
    static string SpriteOf(string path) { return Obj(path).GetComponent<Image>().sprite.name; }
    static float Fill(string path) { return Obj(path).GetComponent<Image>().fillAmount; }

    /// <summary>
    /// Each path is passed as the assert message, so a failure names the object; a null hidden list
    /// checks nothing.
    /// </summary>
    static void Visible(string shown, string hidden = null)
    {
        foreach (string path in shown.Split(' ')) Assert.True(Obj(path).activeInHierarchy, path);
        foreach (string path in hidden?.Split(' ') ?? new string[0]) Assert.False(Obj(path).activeInHierarchy, path);
    }

    static User user { get { return GAME.instance.user; } }
    /// <summary>
    /// Looks the manager up again on every use, so after a scene reload it returns the new one.
    /// </summary>
    static RaceManager Manager { get { return GameObject.Find("RaceManager").GetComponent<RaceManager>(); } }

    // Races the last level with that car, owned and chosen before a restart.
    static void RaceLastLevel(int car, string wait)
    {
        GAME.instance.UnlockLevel(9);
        GAME.instance.UnlockCar(GameData.instance.cars[car]);
        user.currentCarId = car;
        GAME.instance.SaveUser();
        Host.Start();
        // Race twice reaches level selection, LastLevel wraps to level 10 and the third Race
        // starts it before the wait.
        Run(Race, Race, LastLevel, Race, wait);
    }

    [Fact]
    public void Start_shows_the_bars_with_the_first_run_defaults()
    {
        // N0 formatting follows the current culture, as the coin label does, so both sides match
        // on any machine.
        Assert.Equal(5000.ToString("N0"), Texts("textCoins"));
        Assert.Equal("Avatars/0 spriteSoundOn", SpriteOf("imageAvatar") + " " + SpriteOf("buttonSound"));
        Visible("buttonRace", "buttonBack");
        Assert.Equal("0 0", user.carsOwned.Single().id + " " + user.avatarsOwned.Single().id);
        Assert.Equal(1, PlayerPrefs.GetInt("isLevel0Unlocked"));
    }

    [Fact]
    public void Sound_flips_is_saved_and_silences_sounds()
    {
        Run("click BottomBar Button_Sound_Clicked");
        Host.Start();
        Assert.Equal("spriteSoundOff", SpriteOf("buttonSound"));
        // With sound off, PlaySound prints nothing at all.
        Assert.Equal("", Run("click SFXManager PlaySound nos"));
        Assert.Contains("Sound Sounds/nos", Run("click BottomBar Button_Sound_Clicked", "click SFXManager PlaySound nos"));
    }

    [Fact]
    public void Rate_and_more_games_open_the_store_page()
    {
        string output = Run("click BottomBar Button_Rate_Clicked", "click BottomBar Button_MoreGames_Clicked");
        // Splitting on the prefix yields one more piece than it has matches, so 2 means both
        // buttons opened a Play Store page.
        Assert.Equal(2, output.Split("OpenURL https://play.google.com/").Length - 1);
    }

    [Fact]
    public void Leaderboard_is_shown()
    {
        Assert.Contains("Leaderboard shown", Run("click BottomBar Button_Leaderboard_Clicked"));
    }

    [Fact]
    public void Race_steps_through_the_panels_and_back()
    {
        Run(Race);
        Visible("CarSelection buttonBack", "MainMenu buttonSound");
        Run(Race);
        Visible("LevelSelection", "CarSelection");
        Run("click BottomBar Button_Back_Clicked");
        Visible("CarSelection buttonRace", "LevelSelection");
        Run("click BottomBar Button_Back_Clicked");
        Visible("MainMenu buttonSound", "buttonBack buttonBuyCar");
        // Three presses from the main menu load scene 1, the first race.
        Run(Race, Race, Race);
        Assert.Equal(1, Application.loadedLevel);
        Assert.NotNull(GameObject.Find("RaceManager"));
    }

    [Fact]
    public void Cars_wrap_both_ways_with_stats_lock_and_price()
    {
        // Going back from the first car wraps to the last one, PHANTOM, which starts locked with a
        // buy button.
        Run(Race, "click CarSelection PreviousCar");
        Assert.Equal("PHANTOM " + 100000.ToString("N0"), Texts("textNameOfCar textCarPrice"));
        Assert.Equal(19 / 20f, Fill("imageTopSpeed"));
        Visible("CarSelection/imageLocked buttonBuyCar");
        Run("click CarSelection NextCar");
        Assert.Equal("ROOKIE", Texts("textNameOfCar"));
        Visible("CarSelection", "CarSelection/imageLocked buttonBuyCar");
    }

    [Fact]
    public void Buying_a_car_takes_its_price_or_asks_for_coins()
    {
        user.coins = 20000;
        // Buying the second car takes 20000 down to 5000, so it costs 15000; it becomes current
        // car 1 and both values are saved.
        Run(Race, "click CarSelection NextCar", "click CarSelection Button_Buy_Clicked");
        Assert.Equal(5000.ToString("N0"), Texts("textCoins"));
        Visible("CarSelection", "CarSelection/imageLocked");
        Assert.Equal("5000 1", PlayerPrefs.GetInt("coins") + " " + PlayerPrefs.GetInt("currentCarId"));

        // The next car costs more than the 5000 left, so the no-coin panel opens and coins stay
        // put.
        Run("click CarSelection NextCar", "click CarSelection Button_Buy_Clicked");
        Visible("NoCoin");
        Assert.Equal(5000, user.coins);
        Run("click CarSelection hidenocoin");
        Visible("CarSelection", "NoCoin");
        // gogetcoin swaps the no-coin panel for the video offer.
        Run("click CarSelection Button_Buy_Clicked", "click CarSelection gogetcoin");
        Visible("ViewGetCoinPanel", "NoCoin");
    }

    [Fact]
    public void Levels_wrap_and_only_unlocked_ones_can_be_raced()
    {
        // Level 10 is still locked here, so its race button is hidden and UR_Level keeps its
        // default of 0.
        Run(Race, Race, LastLevel);
        Assert.Equal("Level 10 " + 10000.ToString("N0"), Texts("textTitle LevelSelection/textReward"));
        Assert.Equal(18 / 20f, Fill("imageDifficultyBar"));
        Visible("LevelSelection/imageLocked", "buttonRace");
        Assert.Equal(0, PlayerPrefs.GetInt("UR_Level"));

        GAME.instance.UnlockLevel(9);
        // Stepping away and back refreshes the panel after the unlock, and selecting the level
        // saves its UR_ values.
        Run("click LevelSelection NextLevel", LastLevel);
        Visible("buttonRace", "LevelSelection/imageLocked");
        Assert.Equal("9 10 18 5", string.Join(" ", "UR_Level UR_TrackNumber UR_Difficulty UR_TotalLaps".Split(' ').Select(k => PlayerPrefs.GetInt(k))));
        Run(Race);
        // Level ids run one below scene numbers, so level index 9 loads scene 10.
        Assert.Equal(10, Application.loadedLevel);
    }

    [Fact]
    public void Avatars_are_listed_chosen_and_bought()
    {
        Run("open AvatarSelection", "wait 0.2");
        Assert.Equal("Avatars/3", SpriteOf("3"));
        Assert.Equal(20000.ToString("N0"), Texts("3/Image_Status/Text_Price"));
        Visible("3/Image_Status", "0/Image_Status");
        Assert.Equal("0", Obj("imageSelected").transform.parent.name);

        // Avatar 5 is not bought with 5000 coins: the current avatar and coins stay the same.
        Run("click AvatarSelection SelectAvatar 5");
        Assert.Equal("0 5000", user.currentAvatarId + " " + user.coins);

        // Avatar 1 costs all 5000 coins; after a restart it is current and two avatars are owned.
        Run("click AvatarSelection SelectAvatar 1", "wait 0.2");
        Assert.Equal("Avatars/1", SpriteOf("imageAvatar"));
        Assert.Equal("1", Obj("imageSelected").transform.parent.name);
        Host.Start();
        Assert.Equal("1 0 2", user.currentAvatarId + " " + user.coins + " " + user.avatarsOwned.Count);

        // Choosing the owned avatar 0 again costs nothing and moves the marker back.
        Run("open AvatarSelection", "click AvatarSelection SelectAvatar 0", "wait 0.2");
        Assert.Equal("0", Obj("imageSelected").transform.parent.name);
        Assert.Equal(0, user.currentAvatarId);
    }

    [Fact]
    public void Watching_the_video_gives_100_coins()
    {
        Run("click TopBar view");
        Visible("ViewGetCoinPanel");
        // The reward adds 100 to 5000, shown and saved as 5100.
        Assert.Contains("Rewarded video played", Run("click TopBar viewsure"));
        Assert.Equal(5100.ToString("N0"), Texts("textCoins"));
        Assert.Equal(5100, PlayerPrefs.GetInt("coins"));
        Visible("GetCoinSurePanel", "ViewGetCoinPanel");
        Run("click TopBar closepanel GetCoinSurePanel");
        Visible("TopBar", "GetCoinSurePanel");
    }

    [Fact]
    public void Shop_grants_only_paid_known_packages()
    {
        Run("open Shop");
        // The default payment charges nothing, so neither package is granted and the buy button
        // stays.
        Assert.Contains("Payment for libao1: unpaid", Run("click Shop BuyPackage libao1", "click Shop BuyPackage removeads"));
        Assert.Equal(5000, user.coins);
        Visible("buyBtn");

        Payment.service = new PaidPayment();
        // The three packages together add 140000 to the starting 5000, giving 145000.
        Run("click Shop BuyPackage libao1", "click Shop BuyPackage libao2", "click Shop BuyPackage libao3");
        Assert.Equal(145000.ToString("N0"), Texts("textCoins"));
        Assert.Equal(145000, PlayerPrefs.GetInt("coins"));
    }

    [Fact]
    public void Ads_show_until_removeads_is_bought()
    {
        Assert.Contains("Ad shown: main", Run(Race));
        Payment.service = new PaidPayment();
        Run("open Shop", "click Shop BuyPackage removeads");
        Visible("Shop", "buyBtn");
        // With removeads bought, going to the next car prints no ad.
        Assert.DoesNotContain("Ad shown", Run("click CarSelection NextCar"));
    }

    [Fact]
    public void In_app_purchases_reach_the_store()
    {
        // Without a paid service every store purchase fails and names its product id.
        string output = Run("click InAppManager BuyConsumable 15000", "click InAppManager BuyNonConsumable", "click InAppManager BuySubscription");
        foreach (string product in new[] { "iap_15000_coins", "nonconsumable", "subscription" })
            Assert.Contains("OnPurchaseFailed: FAIL. Product: '" + product + "'", output);
        // An amount of 100 prints nothing.
        Assert.Equal("", Run("click InAppManager BuyConsumable 100"));
        Assert.Contains("Not supported on this platform", Run("click InAppManager RestorePurchases"));
        // Restore behaves differently on iPhone, which a test picks by setting
        // Application.platform.
        Application.platform = RuntimePlatform.IPhonePlayer;
        Assert.Contains("RestorePurchases continuing: True", Run("click InAppManager RestorePurchases"));

        Payment.service = new PaidPayment();
        // A 95000 consumable on top of 5000 saves 100000 coins.
        Run("click InAppManager BuyConsumable 95000");
        Assert.Equal(100000, PlayerPrefs.GetInt("coins"));
    }

    [Fact]
    public void Progress_survives_a_restart()
    {
        user.coins = 30000;
        // Pays 15000 for the second car out of 30000, then unlocks level 1 before restarting.
        Run(Race, "click CarSelection NextCar", "click CarSelection Button_Buy_Clicked", "click BottomBar Button_Back_Clicked");
        GAME.instance.UnlockLevel(1);
        Host.Start();
        // After the restart 15000 coins remain, car 1 is current and two cars are owned.
        Assert.Equal("15000 1 2", user.coins + " " + user.currentCarId + " " + user.carsOwned.Count);
        Run(Race, Race, "click LevelSelection NextLevel");
        Visible("buttonRace");
    }

    [Fact]
    public void Race_starts_after_three_lights()
    {
        // One second in, only the first light is on; by three seconds the third is on and the
        // state is still ready.
        Run(Race, Race, Race, "wait 1");
        Visible("Light1", "Light2");
        Run("wait 2");
        Visible("Light3");
        Assert.Equal(RaceManager.GAME_STATES.GAME_READY, Manager.currentGameState);
        // At four seconds the lights are gone, the race UI shows and the state is GO.
        Run("wait 1");
        Visible("RaceUI", "startLights");
        Assert.Equal(RaceManager.GAME_STATES.GAME_GO, Manager.currentGameState);
        Run("wait 2");
        Assert.Equal("1/3 1/4 00:07", Texts("textCurrentLap ingamePanel/textPosition textTimer"));
    }

    [Fact]
    public void NOS_needs_a_full_enough_meter_and_drains_it()
    {
        // Pressed at five seconds NOS does nothing and the button stays; after six more seconds
        // the press takes effect.
        Run(Race, Race, Race, "wait 5", "click RaceUI NOSOn");
        Visible("buttonNOS");
        Run("wait 6");
        float before = Manager.myCar.distance;
        Assert.Contains("Sound Sounds/nos", Run("click RaceUI NOSOn", "wait 0.2"));
        Visible("RaceUI", "buttonNOS");
        // The expected gain is 50 × 0.2 × 1.4 = 14, compared to zero decimal places.
        Assert.Equal(50 * 0.2f * (1 + 8 / 20f), Manager.myCar.distance - before, 0);
        Run("wait 1");
        Visible("buttonNOS");
        Assert.True(Fill("imageNOS") < 0.05f);

        // A long race fills the meter no further than full.
        RaceLastLevel(0, "wait 80");
        Run("click RaceUI NOSOn", "wait 0.6");
        // After a 0.6 second burst from a full meter about 0.9 is left, checked to one decimal
        // place.
        Assert.Equal(0.9f, Fill("imageNOS"), 1);
    }

    [Fact]
    public void Camera_changes_and_the_car_goes_back_to_its_checkpoint()
    {
        Run(Race, Race, Race, "click RaceUI ChangeCamera");
        Visible("Camera2", "Camera1");
        // Two more presses wrap back to the first camera.
        Run("click RaceUI ChangeCamera", "click RaceUI ChangeCamera");
        Visible("Camera1");
        // After 28 seconds the reset puts the car at distance 1000.
        Run("wait 28", "click RaceUI ResetCar");
        Assert.Equal(1000f, Manager.myCar.distance);
    }

    [Fact]
    public void Pause_freezes_the_race_until_resume_and_restart_asks_first()
    {
        Run(Race, Race, Race, "wait 6", "click RaceUI ShowPausePanel");
        float distance = Manager.myCar.distance;
        string timer = Texts("textTimer");
        Run("wait 3");
        // Timer text and distance are joined so a single assert shows both stayed still while
        // paused.
        Assert.Equal(timer + distance, Texts("textTimer") + Manager.myCar.distance);
        Run("click pausePanel ButtonResume", "wait 1");
        Assert.True(Manager.myCar.distance > distance);

        Run("click RaceUI ShowPausePanel", "click pausePanel ButtonRestart");
        Visible("restartpanel");
        Run("click pausePanel close");
        Visible("pausePanel", "restartpanel");
        // Restart only happens after "sure", and it puts the car back at distance 0.
        Run("click pausePanel ButtonRestart", "click pausePanel sure", "wait 1");
        Assert.Equal(0f, Manager.myCar.distance);
        Run("click RaceUI ShowPausePanel", "click pausePanel ButtonHome");
        Assert.Equal(0, Application.loadedLevel);
        // Home from pause must leave time running at normal speed.
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Winning_ends_the_race_rewards_unlocks_and_goes_on()
    {
        Run(Race, Race, Race, "wait 65");
        Assert.Equal(RaceManager.GAME_STATES.GAME_OVER, Manager.currentGameState);
        Visible("wonPanel buttonNextLevel", "lostPanel");
        string timer = Texts("textTimer");
        Run("wait 3");
        // Compared three seconds later so the timer must have stopped when the race ended.
        Assert.Equal("Level 1 500 1/4 " + timer + " " + timer, Texts("wonPanel/textLevelTitle wonPanel/textReward wonPanel/textPosition wonPanel/textTime textTimer"));
        // The 500 reward on top of 5000 is saved as 5500, and level 1 is unlocked.
        Assert.Equal(5500, PlayerPrefs.GetInt("coins"));
        Assert.Equal(1, PlayerPrefs.GetInt("isLevel1Unlocked"));
        Assert.Contains("OpenURL https://www.facebook.com/sharer/sharer.php?u=https%3A%2F%2Fplay.google.com", Run("click wonPanel FacebookShare"));

        Run("click wonPanel NextLevel");
        // The next level loads scene 2 with level id 1.
        Assert.Equal("2 1", Application.loadedLevel + " " + Manager.levelID);
        Run("wait 70", "click wonPanel Home");
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void Winning_the_last_level_hides_next()
    {
        // Level 10 is the last, so winning it shows no next-level button.
        RaceLastLevel(4, "wait 62");
        Visible("wonPanel", "buttonNextLevel");
    }

    [Fact]
    public void Finishing_lower_shows_the_lose_panel_with_50_coins()
    {
        RaceLastLevel(3, "wait 67");
        Visible("lostPanel", "wonPanel");
        // Fourth place pays 50, saved as 5050 coins.
        Assert.Equal("Level 10 50 4/6", Texts("lostPanel/textLevelTitle lostPanel/textReward lostPanel/textPosition"));
        Assert.Equal(5050, PlayerPrefs.GetInt("coins"));
        // Restart reloads scene 10 and shows the race UI again.
        Run("click lostPanel RestartLevel");
        Visible("RaceUI", "lostPanel");
        Assert.Equal(10, Application.loadedLevel);
        Run("wait 67", "click lostPanel Home");
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void RaceUI_buttons_load_their_scenes_with_time_running()
    {
        // Each button loads its scene from the paused state and resets the time scale to 1.
        Run(Race, Race, Race, "click RaceUI ShowPausePanel", "click RaceUI ButtonNextLevel");
        Assert.Equal("2 1", Application.loadedLevel + " " + Time.timeScale);
        Run("click RaceUI ShowPausePanel", "click RaceUI ButtonRestartLevel");
        Assert.Equal("2 1", Application.loadedLevel + " " + Time.timeScale);
        Run("click RaceUI ShowPausePanel", "click RaceUI ButtonMainMenu");
        Assert.Equal("0 1", Application.loadedLevel + " " + Time.timeScale);
    }

    [Fact]
    public void Share_uses_the_platforms_store_link()
    {
        Application.platform = RuntimePlatform.IPhonePlayer;
        Assert.Contains("sharer.php?u=https%3A%2F%2Fapps.apple.com", Run("click SocialManager ShareLink"));
    }

    [Fact]
    public void MultiKeyDictionary_grows_on_read_but_not_on_check()
    {
        // ContainsKey does not add an entry, so the map stays empty after the check.
        MultiKeyDictionary<string, int, string> map = new MultiKeyDictionary<string, int, string>();
        Assert.False(map.ContainsKey("a", 1));
        Assert.Empty(map);
        map["a"][1] = "x";
        Assert.True(map.ContainsKey("a", 1) && !map.ContainsKey("a", 2));
        // Reading map["b"] adds an empty inner map, which brings the count to 2 with "a" and "b".
        Assert.Empty(map["b"]);
        Assert.Equal(2, map.Count);
    }
}
