// The host's part, done in the engine by the editor and the player: builds the scenes and the race
// prefab in code from the game's components, runs frames, and takes typed clicks from standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    const float frameTime = 0.02f;

    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try { Do(line); }
            catch (Exception e) { Console.WriteLine("Error: " + e.Message); }
        }
    }

    // A new run of the program: scene 0 is the menu, then Track1 to Track10.
    public static void Start()
    {
        Engine.Reset();
        Engine.AddScene("Menu", Menu);
        for (int n = 1; n <= 10; n++)
        {
            Engine.AddScene("Track" + n, () => new GameObject("RaceLoader").AddComponent<RaceLoader>());
        }
        Engine.AddAsset("Misc/Race", RacePrefab());
        Application.LoadLevel(0);
        Step();
    }

    public static void Do(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = words.Length > 0 ? words[0] : "";
        if (command == "show")
        {
            foreach (GameObject g in Engine.objects.Where(g => g.activeInHierarchy))
            {
                Text text = g.GetComponent<Text>();
                Image image = g.GetComponent<Image>();
                string path = g.name;
                for (Transform t = g.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
                if (text != null) Console.WriteLine(path + ": " + text.text);
                else if (image != null) Console.WriteLine(path + ": " + image.sprite?.name + (image.fillAmount < 1f ? " " + image.fillAmount.ToString("0.00") : ""));
            }
            return;
        }
        if (command == "wait" && words.Length == 2)
        {
            for (int i = (int)Math.Round(float.Parse(words[1]) / frameTime); i > 0; i--) Engine.Frame(frameTime);
            return;
        }
        if ((command == "open" || command == "close") && words.Length == 2)
        {
            GameObject target = Engine.objects.Find(g => g.name == words[1]);
            if (target == null) { Console.WriteLine("No object named " + words[1]); return; }
            target.SetActive(command == "open");
        }
        else if (command == "click" && words.Length >= 3)
        {
            MonoBehaviour behaviour = GameObject.Find(words[1])?.GetComponent<MonoBehaviour>();
            MethodInfo method = behaviour?.GetType().GetMethod(words[2]);
            if (method == null) { Console.WriteLine("No active object " + words[1] + " with a method " + words[2]); return; }
            object[] args = method.GetParameters().Select(p => p.ParameterType == typeof(GameObject)
                ? GameObject.Find(words[3]) : Convert.ChangeType(words[3], p.ParameterType)).ToArray();
            method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
        else
        {
            Console.WriteLine("Unknown command: " + line);
            return;
        }
        Step();
    }

    // Two frames without game time: the first finishes a scene load, the second starts the new scene.
    static void Step()
    {
        Engine.Frame(0f);
        Engine.Frame(0f);
    }

    static GameObject Make(string name, GameObject parent, bool active = true)
    {
        GameObject g = new GameObject(name);
        g.transform.parent = parent.transform;
        g.AddComponent<Image>().sprite = Resources.Load<Sprite>(name);
        g.SetActive(active);
        return g;
    }

    // Fills the named public fields with new child objects named after them, as a scene would.
    static void Wire(Component c, string fields, GameObject parent = null)
    {
        foreach (string field in fields.Split(' '))
        {
            FieldInfo f = c.GetType().GetField(field);
            if (f.FieldType == typeof(Sprite)) { f.SetValue(c, Resources.Load<Sprite>(field)); continue; }
            GameObject g = Make(field, parent ?? c.gameObject);
            if (f.FieldType == typeof(GameObject)) f.SetValue(c, g);
            else if (f.FieldType == typeof(Text)) f.SetValue(c, g.AddComponent<Text>());
            else f.SetValue(c, f.FieldType == typeof(Image) ? g.GetComponent<Image>() : g.AddComponent(f.FieldType));
        }
    }

    static void Menu()
    {
        List<GameObject> roots = new List<GameObject>();
        Func<string, GameObject> root = name => { GameObject g = new GameObject(name); g.SetActive(false); roots.Add(g); return g; };
        root("GameData").AddComponent<GameData>();
        root("GAME").AddComponent<GAME>();
        root("UIData").AddComponent<UIData>();
        SocialManager social = root("SocialManager").AddComponent<SocialManager>();
        social.androidStoreLink = "https://play.google.com/store/apps/details?id=com.example.racinggame";
        social.iosStoreLink = "https://apps.apple.com/app/id0000000000";
        root("InAppManager").AddComponent<InAppManager>();
        GameObject sfx = root("SFXManager");
        sfx.AddComponent<AudioSource>();
        sfx.AddComponent<SFXManager>();
        GI_Garage garage = root("Garage").AddComponent<GI_Garage>();
        Wire(garage, "cameraMoving3D cameraStill3D");
        garage.cameraStill3D.SetActive(false);
        UIManager manager = root("UIManager").AddComponent<UIManager>();
        GameObject canvas = root("Canvas");

        GameObject mainMenu = Make("MainMenu", canvas);
        UI_TopBar top = Make("TopBar", canvas).AddComponent<UI_TopBar>();
        Wire(top, "imageAvatar textCoins buttonVideo");
        UI_BottomBar bottom = Make("BottomBar", canvas).AddComponent<UI_BottomBar>();
        Wire(bottom, "spriteSoundOn spriteSoundOff buttonSound buttonBuyCar buttonBack buttonRace");
        Wire(bottom, "textCarPrice", bottom.buttonBuyCar.gameObject);
        bottom.buttonBuyCar.gameObject.SetActive(false);
        bottom.buttonBack.gameObject.SetActive(false);

        UI_CarSelection cars = Make("CarSelection", canvas, false).AddComponent<UI_CarSelection>();
        Wire(cars, "imageBrakes imageTopSpeed imageHandling imageNitro imageLocked textNameOfCar");
        cars.GIGarage = garage;
        UI_LevelSelection levels = Make("LevelSelection", canvas, false).AddComponent<UI_LevelSelection>();
        Wire(levels, "imageLocked imageTrack textTitle textReward imageDifficultyBar textOpponents textTotalLaps");

        UI_AvatarSelection avatars = Make("AvatarSelection", canvas, false).AddComponent<UI_AvatarSelection>();
        Wire(avatars, "imageAvatarSelected imageAvatarLocked imageSelected");
        avatars.itemAvatar = Make("itemAvatar", Make("Grid", avatars.gameObject), false);
        Make("Text_Price", Make("Image_Status", avatars.itemAvatar)).AddComponent<Text>();
        UI_Shop shop = Make("Shop", canvas, false).AddComponent<UI_Shop>();
        Wire(shop, "buyBtn");

        top.viewgetcoinpanel = cars.viewgetcoinpanel = Make("ViewGetCoinPanel", canvas, false);
        top.getcoinsurepanel = Make("GetCoinSurePanel", canvas, false);
        cars.nocoin = Make("NoCoin", canvas, false);
        avatars.genghuanpanel = Make("GenghuanPanel", canvas, false);

        manager.panels = new[] { mainMenu, cars.gameObject, levels.gameObject, top.gameObject, bottom.gameObject };
        foreach (GameObject g in roots) g.SetActive(true);
    }

    static GameObject RacePrefab()
    {
        GameObject race = new GameObject("Race");
        race.SetActive(false);
        GameObject managerObject = new GameObject("RaceManager");
        managerObject.transform.parent = race.transform;
        RaceManager manager = managerObject.AddComponent<RaceManager>();
        RaceUI ui = Make("RaceUI", race).AddComponent<RaceUI>();
        manager.raceUI = ui;
        ui.cameras = manager.cameras = new[] { Make("Camera1", race), Make("Camera2", race, false), Make("Camera3", race, false) };

        Wire(ui, "ingamePanel startLights pausePanel wonPanel lostPanel");
        Wire(ui, "textCurrentLap textPosition textTimer imageNOS buttonNOS", ui.ingamePanel);
        ui.lights = new[] { Make("Light1", ui.startLights, false), Make("Light2", ui.startLights, false), Make("Light3", ui.startLights, false) };
        UI_IngamePanel ingame = ui.ingamePanel.AddComponent<UI_IngamePanel>();
        ingame.pausePanel = ui.pausePanel;
        ingame.imageNOS = ui.imageNOS;

        UI_PausePanel pause = ui.pausePanel.AddComponent<UI_PausePanel>();
        Wire(pause, "restartpanel");
        pause.restartpanel.SetActive(false);
        Wire(ui.wonPanel.AddComponent<UI_WinPanel>(), "imageTrack textLevelTitle textReward textPosition textTime buttonNextLevel buttonLeaderboard");
        Wire(ui.lostPanel.AddComponent<UI_LosePanel>(), "imageTrack textLevelTitle textReward textPosition textTime buttonLeaderboard");
        ui.pausePanel.SetActive(false);
        ui.wonPanel.SetActive(false);
        ui.lostPanel.SetActive(false);
        return race;
    }
}
