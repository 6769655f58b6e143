using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Pays for every purchase: set by the tests alone.
class PaidPayment : Payment
{
    public override bool Charge(string productId) { return true; }
}

public class GameTests
{
    const string Race = "click BottomBar Button_Race_Clicked";

    public GameTests()
    {
        Payment.service = new Payment();
        PlayerPrefs.DeleteAll();
        Host.Start();
    }

    static string Run(params string[] commands)
    {
        StringWriter output = new StringWriter();
        TextWriter console = System.Console.Out;
        System.Console.SetOut(output);
        try { foreach (string command in commands) Host.Do(command); }
        finally { System.Console.SetOut(console); }
        return output.ToString();
    }

    // The newest object of that name, or a path below it.
    static GameObject Obj(string path)
    {
        string[] parts = path.Split('/', 2);
        GameObject g = Engine.objects.FindLast(o => o.name == parts[0]);
        return parts.Length == 1 ? g : g.transform.Find(parts[1]).gameObject;
    }

    static string TextOf(string path) { return Obj(path).GetComponent<Text>().text; }
    static string SpriteOf(string path) { return Obj(path).GetComponent<Image>().sprite.name; }
    static bool Shown(string path) { return Obj(path).activeInHierarchy; }
    static User user { get { return GAME.instance.user; } }
    static RaceManager Manager { get { return GameObject.Find("RaceManager").GetComponent<RaceManager>(); } }

    // Owns the car and races with it, from the next start on.
    static void Own(int car)
    {
        GAME.instance.UnlockCar(GameData.instance.cars[car]);
        user.currentCarId = car;
        GAME.instance.SaveUser();
        Host.Start();
    }

    [Fact]
    public void Start_shows_the_bars_with_the_first_run_defaults()
    {
        Assert.Equal(5000.ToString("N0"), TextOf("textCoins"));
        Assert.Equal("Avatars/0", SpriteOf("imageAvatar"));
        Assert.Equal("spriteSoundOn", SpriteOf("buttonSound"));
        Assert.True(Shown("buttonRace"));
        Assert.False(Shown("buttonBack"));
        Assert.Equal(new[] { 0 }, user.carsOwned.Select(p => p.id));
        Assert.Equal(new[] { 0 }, user.avatarsOwned.Select(p => p.id));
        Assert.Equal(1, PlayerPrefs.GetInt("isLevel0Unlocked"));
    }

    [Fact]
    public void Sound_flips_is_saved_and_silences_sounds()
    {
        Run("click BottomBar Button_Sound_Clicked");
        Assert.Equal("spriteSoundOff", SpriteOf("buttonSound"));
        Host.Start();
        Assert.Equal("spriteSoundOff", SpriteOf("buttonSound"));
        Assert.Equal("", Run("click SFXManager PlaySound nos"));
        Run("click BottomBar Button_Sound_Clicked");
        Assert.Contains("Sound Sounds/nos", Run("click SFXManager PlaySound nos"));
    }

    [Fact]
    public void Rate_and_more_games_open_the_store_page()
    {
        Assert.Contains("OpenURL https://play.google.com/", Run("click BottomBar Button_Rate_Clicked"));
        Assert.Contains("OpenURL https://play.google.com/", Run("click BottomBar Button_MoreGames_Clicked"));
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
        Assert.True(Shown("CarSelection") && !Shown("MainMenu") && Shown("buttonBack") && !Shown("buttonSound"));
        Run(Race);
        Assert.True(Shown("LevelSelection") && !Shown("CarSelection"));
        Run("click BottomBar Button_Back_Clicked");
        Assert.True(Shown("CarSelection") && !Shown("LevelSelection") && Shown("buttonRace"));
        Run("click BottomBar Button_Back_Clicked");
        Assert.True(Shown("MainMenu") && Shown("buttonSound") && !Shown("buttonBack") && !Shown("buttonBuyCar"));
        Run(Race, Race, Race);
        Assert.Equal(1, Application.loadedLevel);
        Assert.NotNull(GameObject.Find("RaceManager"));
    }

    [Fact]
    public void Cars_wrap_both_ways_and_show_stats_lock_and_price()
    {
        Run(Race, "click CarSelection PreviousCar");
        Assert.Equal("PHANTOM", TextOf("textNameOfCar"));
        Assert.Equal(19 / 20f, Obj("imageTopSpeed").GetComponent<Image>().fillAmount);
        Assert.True(Shown("CarSelection/imageLocked") && Shown("buttonBuyCar"));
        Assert.Equal(100000.ToString("N0"), TextOf("textCarPrice"));
        Assert.Equal(0, user.currentCarId);
        Run("click CarSelection NextCar");
        Assert.Equal("ROOKIE", TextOf("textNameOfCar"));
        Assert.False(Shown("CarSelection/imageLocked") || Shown("buttonBuyCar"));
    }

    [Fact]
    public void Buying_a_car_takes_its_price_or_asks_for_coins()
    {
        user.coins = 20000;
        Run(Race, "click CarSelection NextCar", "click CarSelection Button_Buy_Clicked");
        Assert.Equal(5000, user.coins);
        Assert.Equal(5000.ToString("N0"), TextOf("textCoins"));
        Assert.Equal(1, user.currentCarId);
        Assert.False(Shown("CarSelection/imageLocked"));
        Host.Start();
        Assert.Equal(new[] { 0, 1 }, user.carsOwned.Select(p => p.id));
        Assert.Equal(1, user.currentCarId);

        Run(Race, "click CarSelection NextCar", "click CarSelection Button_Buy_Clicked");
        Assert.True(Shown("NoCoin"));
        Assert.Equal(5000, user.coins);
        Run("click CarSelection hidenocoin");
        Assert.False(Shown("NoCoin"));
        Run("click CarSelection Button_Buy_Clicked", "click CarSelection gogetcoin");
        Assert.True(Shown("ViewGetCoinPanel") && !Shown("NoCoin"));
    }

    [Fact]
    public void Levels_wrap_and_only_unlocked_ones_can_be_raced()
    {
        Run(Race, Race);
        Assert.Equal("Level 1", TextOf("textTitle"));
        Assert.Equal(4 / 20f, Obj("imageDifficultyBar").GetComponent<Image>().fillAmount);
        Run("click LevelSelection PreviousLevel");
        Assert.Equal("Level 10", TextOf("textTitle"));
        Assert.Equal(10000.ToString("N0"), TextOf("LevelSelection/textReward"));
        Assert.True(Shown("LevelSelection/imageLocked"));
        Assert.False(Shown("buttonRace"));
        Assert.Equal(0, PlayerPrefs.GetInt("UR_Level"));

        GAME.instance.UnlockLevel(9);
        Run("click LevelSelection NextLevel", "click LevelSelection PreviousLevel");
        Assert.True(Shown("buttonRace") && !Shown("LevelSelection/imageLocked"));
        Assert.Equal(new[] { 9, 10, 18, 5 }, new[] { "UR_Level", "UR_TrackNumber", "UR_Difficulty", "UR_TotalLaps" }.Select(k => PlayerPrefs.GetInt(k)));
        Run(Race);
        Assert.Equal(10, Application.loadedLevel);
    }

    [Fact]
    public void Avatars_are_listed_chosen_and_bought()
    {
        Run("open AvatarSelection", "wait 0.2");
        Assert.Equal("Avatars/3", SpriteOf("3"));
        Assert.True(Shown("3/Image_Status"));
        Assert.Equal(20000.ToString("N0"), TextOf("3/Image_Status/Text_Price"));
        Assert.False(Shown("0/Image_Status"));
        Assert.Equal("0", Obj("imageSelected").transform.parent.name);

        Run("click AvatarSelection SelectAvatar 5");
        Assert.Equal(0, user.currentAvatarId);
        Assert.Equal(5000, user.coins);

        Run("click AvatarSelection SelectAvatar 1", "wait 0.2");
        Assert.Equal(1, user.currentAvatarId);
        Assert.Equal("Avatars/1", SpriteOf("imageAvatar"));
        Assert.Equal("1", Obj("imageSelected").transform.parent.name);
        Host.Start();
        Assert.Equal(0, user.coins);
        Assert.Equal(new[] { 0, 1 }, user.avatarsOwned.Select(p => p.id));

        Run("open AvatarSelection", "click AvatarSelection SelectAvatar 0", "wait 0.2");
        Assert.Equal(0, user.currentAvatarId);
        Assert.Equal("0", Obj("imageSelected").transform.parent.name);
    }

    [Fact]
    public void Watching_the_video_gives_100_coins()
    {
        Run("click TopBar view");
        Assert.True(Shown("ViewGetCoinPanel"));
        Assert.Contains("Rewarded video played", Run("click TopBar viewsure"));
        Assert.Equal(5100, user.coins);
        Assert.Equal(5100.ToString("N0"), TextOf("textCoins"));
        Assert.True(Shown("GetCoinSurePanel") && !Shown("ViewGetCoinPanel"));
        Assert.Equal(5100, PlayerPrefs.GetInt("coins"));
        Run("click TopBar closepanel GetCoinSurePanel");
        Assert.False(Shown("GetCoinSurePanel"));
    }

    [Fact]
    public void Shop_grants_only_paid_known_packages()
    {
        Run("open Shop");
        Assert.Contains("Payment for libao1: unpaid", Run("click Shop BuyPackage libao1"));
        Run("click Shop BuyPackage removeads");
        Assert.Equal(5000, user.coins);
        Assert.True(Shown("buyBtn"));

        Payment.service = new PaidPayment();
        Run("click Shop BuyPackage libao1");
        Assert.Equal(50000, user.coins);
        Run("click Shop BuyPackage libao2", "click Shop BuyPackage libao3");
        Assert.Equal(145000, user.coins);
        Assert.Equal(145000, PlayerPrefs.GetInt("coins"));
        Assert.Equal(145000.ToString("N0"), TextOf("textCoins"));
    }

    [Fact]
    public void Ads_show_until_removeads_is_bought()
    {
        Assert.Contains("Ad shown: main", Run(Race));
        Payment.service = new PaidPayment();
        Run("open Shop", "click Shop BuyPackage removeads");
        Assert.False(Shown("buyBtn"));
        Assert.DoesNotContain("Ad shown", Run(Race, "click CarSelection NextCar"));
    }

    [Fact]
    public void In_app_purchases_reach_the_store()
    {
        string output = Run("click InAppManager BuyConsumable 15000", "click InAppManager BuyNonConsumable", "click InAppManager BuySubscription");
        foreach (string product in new[] { "iap_15000_coins", "nonconsumable", "subscription" })
            Assert.Contains("OnPurchaseFailed: FAIL. Product: '" + product + "'", output);
        Assert.Equal("", Run("click InAppManager BuyConsumable 100"));
        Assert.Contains("Not supported on this platform", Run("click InAppManager RestorePurchases"));
        Application.platform = RuntimePlatform.IPhonePlayer;
        Assert.Contains("RestorePurchases continuing: True", Run("click InAppManager RestorePurchases"));

        Payment.service = new PaidPayment();
        Run("click InAppManager BuyConsumable 95000");
        Assert.Equal(100000, user.coins);
        Assert.Equal(100000, PlayerPrefs.GetInt("coins"));
    }

    [Fact]
    public void Progress_survives_a_restart()
    {
        user.coins = 30000;
        Run(Race, "click CarSelection NextCar", "click CarSelection Button_Buy_Clicked");
        GAME.instance.UnlockLevel(1);
        Run("click BottomBar Button_Sound_Clicked");
        Host.Start();
        Assert.Equal(15000, user.coins);
        Assert.Equal(1, user.currentCarId);
        Assert.False(user.isSoundEnabled);
        Run(Race, Race, "click LevelSelection NextLevel");
        Assert.True(Shown("buttonRace"));
    }

    [Fact]
    public void Race_starts_after_three_lights()
    {
        Run(Race, Race, Race, "wait 1");
        Assert.True(Shown("Light1") && !Shown("Light2"));
        Run("wait 2");
        Assert.True(Shown("Light3"));
        Assert.Equal(RaceManager.GAME_STATES.GAME_READY, Manager.currentGameState);
        Run("wait 1");
        Assert.False(Shown("startLights"));
        Assert.Equal(RaceManager.GAME_STATES.GAME_GO, Manager.currentGameState);
        Run("wait 2");
        Assert.Equal("1/3", TextOf("textCurrentLap"));
        Assert.Equal("1/4", TextOf("ingamePanel/textPosition"));
        Assert.Equal("00:07", TextOf("textTimer"));
    }

    [Fact]
    public void NOS_needs_a_full_enough_meter_and_drains_it()
    {
        Run(Race, Race, Race, "wait 5", "click RaceUI NOSOn");
        Assert.True(Shown("buttonNOS"));
        Run("wait 6");
        float before = Manager.myCar.distance;
        Assert.Contains("Sound Sounds/nos", Run("click RaceUI NOSOn"));
        Assert.False(Shown("buttonNOS"));
        Run("wait 0.2");
        Assert.Equal(50 * 0.2f * (1 + 8 / 20f), Manager.myCar.distance - before, 0);
        Run("wait 1");
        Assert.True(Shown("buttonNOS"));
        Assert.True(Obj("imageNOS").GetComponent<Image>().fillAmount < 0.05f);
    }

    [Fact]
    public void Camera_changes_and_the_car_goes_back_to_its_checkpoint()
    {
        Run(Race, Race, Race, "click RaceUI ChangeCamera");
        Assert.True(Shown("Camera2") && !Shown("Camera1"));
        Run("click RaceUI ChangeCamera", "click RaceUI ChangeCamera");
        Assert.True(Shown("Camera1"));
        Run("wait 28", "click RaceUI ResetCar");
        Assert.Equal(1, Manager.myCar.currentLap);
        Assert.Equal(1000f, Manager.myCar.distance);
    }

    [Fact]
    public void Pause_freezes_the_race_until_resume_and_restart_asks_first()
    {
        Run(Race, Race, Race, "wait 6", "click RaceUI ShowPausePanel");
        float distance = Manager.myCar.distance;
        string timer = TextOf("textTimer");
        Run("wait 3");
        Assert.Equal(distance, Manager.myCar.distance);
        Assert.Equal(timer, TextOf("textTimer"));
        Run("click pausePanel ButtonResume", "wait 1");
        Assert.True(Manager.myCar.distance > distance);

        Run("click RaceUI ShowPausePanel", "click pausePanel ButtonRestart");
        Assert.True(Shown("restartpanel"));
        Run("click pausePanel close");
        Assert.False(Shown("restartpanel"));
        Run("click pausePanel ButtonRestart", "click pausePanel sure", "wait 1");
        Assert.Equal(0f, Manager.myCar.distance);
        Assert.Equal(1f, Time.timeScale);
        Run("click RaceUI ShowPausePanel", "click pausePanel ButtonHome");
        Assert.Equal(0, Application.loadedLevel);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Winning_rewards_unlocks_and_goes_on_to_the_next_level()
    {
        Run(Race, Race, Race, "wait 65");
        Assert.Equal(RaceManager.GAME_STATES.GAME_OVER, Manager.currentGameState);
        Assert.True(Shown("wonPanel") && !Shown("lostPanel"));
        Assert.Equal(new[] { "Level 1", "500", "1/4", TextOf("textTimer") },
            new[] { "textLevelTitle", "textReward", "textPosition", "textTime" }.Select(t => TextOf("wonPanel/" + t)));
        string timer = TextOf("textTimer");
        Run("wait 3");
        Assert.Equal(timer, TextOf("textTimer"));
        Assert.Equal(5500, PlayerPrefs.GetInt("coins"));
        Assert.Equal(1, PlayerPrefs.GetInt("isLevel1Unlocked"));
        Assert.True(Shown("buttonNextLevel"));
        Assert.Contains("OpenURL https://www.facebook.com/sharer/sharer.php?u=https%3A%2F%2Fplay.google.com", Run("click wonPanel FacebookShare"));

        Run("click wonPanel NextLevel");
        Assert.Equal(2, Application.loadedLevel);
        Assert.Equal(1, Manager.levelID);
        Run("wait 5", "click RaceUI ShowPausePanel", "click pausePanel ButtonHome");
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void Winning_the_last_level_hides_next()
    {
        Own(4);
        GAME.instance.UnlockLevel(9);
        Run(Race, Race, "click LevelSelection PreviousLevel", Race, "wait 62");
        Assert.True(Shown("wonPanel"));
        Assert.False(Shown("buttonNextLevel"));
    }

    [Fact]
    public void Finishing_lower_shows_the_lose_panel_with_50_coins()
    {
        Own(3);
        GAME.instance.UnlockLevel(9);
        Run(Race, Race, "click LevelSelection PreviousLevel", Race, "wait 67");
        Assert.True(Shown("lostPanel") && !Shown("wonPanel"));
        Assert.Equal(4, Manager.myCarEndPosition);
        Assert.Equal(new[] { "Level 10", "50", "4/6" },
            new[] { "textLevelTitle", "textReward", "textPosition" }.Select(t => TextOf("lostPanel/" + t)));
        Assert.Equal(5050, PlayerPrefs.GetInt("coins"));
        Assert.Equal(0, PlayerPrefs.GetInt("isLevel10Unlocked"));
        Run("click lostPanel RestartLevel");
        Assert.Equal(10, Application.loadedLevel);
        Assert.False(Shown("lostPanel"));
        Run("wait 67", "click lostPanel Home");
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void RaceUI_buttons_load_their_scenes_with_time_running()
    {
        Run(Race, Race, Race, "click RaceUI ShowPausePanel", "click RaceUI ButtonNextLevel");
        Assert.Equal(2, Application.loadedLevel);
        Assert.Equal(1f, Time.timeScale);
        Run("click RaceUI ShowPausePanel", "click RaceUI ButtonRestartLevel");
        Assert.Equal(2, Application.loadedLevel);
        Assert.Equal(1f, Time.timeScale);
        Run("click RaceUI ShowPausePanel", "click RaceUI ButtonMainMenu");
        Assert.Equal(0, Application.loadedLevel);
        Assert.Equal(1f, Time.timeScale);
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
        MultiKeyDictionary<string, int, string> map = new MultiKeyDictionary<string, int, string>();
        Assert.False(map.ContainsKey("a", 1));
        Assert.Empty(map);
        map["a"][1] = "x";
        Assert.True(map.ContainsKey("a", 1));
        Assert.False(map.ContainsKey("a", 2));
        Assert.Empty(map["b"]);
        Assert.Equal(2, map.Count);
    }
}
