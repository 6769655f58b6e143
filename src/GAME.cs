using UnityEngine;
using System.Collections.Generic;

public class User
{
    public int coins;
    public int currentCarId;
    public int currentAvatarId;
    public List<Car> carsOwned;
    public List<UserAvatar> avatarsOwned;
    public bool isSoundEnabled;
}

public class GAME : MonoBehaviour
{
    public static GAME instance = null;

    public User user;

    private void Awake()
    {
        DontDestroyOnLoad(this.gameObject);

        if (FindObjectsOfType(typeof(GAME)).Length > 1)
        {
            Destroy(this.gameObject);
            return;
        }

        if (!instance)
        {
            instance = this;
        }

        LoadUser();
    }

    // The first run starts with 5,000 coins, the first car and avatar, sound on and the first level.
    void LoadUser()
    {
        user = new User();
        user.coins = PlayerPrefs.GetInt("coins", 5000);
        user.currentCarId = PlayerPrefs.GetInt("currentCarId", 0);
        user.currentAvatarId = PlayerPrefs.GetInt("currentAvatarId", 0);
        user.isSoundEnabled = PlayerPrefs.GetInt("isSoundEnabled", 1) == 1;
        user.carsOwned = GameData.instance.cars.FindAll(p => PlayerPrefs.GetInt("isCar" + p.id + "Owned", p.id == 0 ? 1 : 0) == 1);
        user.avatarsOwned = GameData.instance.avatars.FindAll(p => PlayerPrefs.GetInt("isAvatar" + p.id + "Owned", p.id == 0 ? 1 : 0) == 1);
        UnlockLevel(0);
    }

    public void SaveUser()
    {
        PlayerPrefs.SetInt("coins", user.coins);
        PlayerPrefs.SetInt("currentCarId", user.currentCarId);
        PlayerPrefs.SetInt("currentAvatarId", user.currentAvatarId);
        PlayerPrefs.SetInt("isSoundEnabled", user.isSoundEnabled ? 1 : 0);
        foreach (Car car in user.carsOwned)
        {
            PlayerPrefs.SetInt("isCar" + car.id + "Owned", 1);
        }
        foreach (UserAvatar avatar in user.avatarsOwned)
        {
            PlayerPrefs.SetInt("isAvatar" + avatar.id + "Owned", 1);
        }
    }

    public void SaveCars()
    {
        SaveUser();
    }

    public void SaveAvatars()
    {
        SaveUser();
    }

    public void UnlockCar(Car car)
    {
        user.carsOwned.Add(car);
    }

    public void UnlockAvatar(UserAvatar avatar)
    {
        user.avatarsOwned.Add(avatar);
    }

    public void UnlockLevel(int level)
    {
        PlayerPrefs.SetInt("isLevel" + level + "Unlocked", 1);
    }

    public void UpdateSound(bool isSoundEnabled)
    {
        user.isSoundEnabled = isSoundEnabled;
        SaveUser();
    }
}
