using UnityEngine;
using System.Collections.Generic;

public class Car
{
    public int id;
    public string carName;
    public int carPrice;
    // Out of 20.
    public int brakes, topSpeed, handling, nitro;
}

public class Level
{
    public string title;
    public int reward;
    // The scene Track{trackNumber}.
    public int trackNumber;
    // Out of 20.
    public int difficulty;
    public int totalLaps;
    public int opponentCars;
}

public class UserAvatar
{
    public int id;
    public int avatarPrice;
}

public class GameData : MonoBehaviour
{
    public static GameData instance = null;

    public List<Car> cars = new List<Car>
    {
        new Car { id = 0, carName = "Rookie", carPrice = 0, brakes = 8, topSpeed = 10, handling = 9, nitro = 8 },
        new Car { id = 1, carName = "Street", carPrice = 15000, brakes = 10, topSpeed = 12, handling = 11, nitro = 10 },
        new Car { id = 2, carName = "Falcon", carPrice = 30000, brakes = 12, topSpeed = 14, handling = 12, nitro = 12 },
        new Car { id = 3, carName = "Viper", carPrice = 60000, brakes = 14, topSpeed = 16, handling = 15, nitro = 14 },
        new Car { id = 4, carName = "Phantom", carPrice = 100000, brakes = 17, topSpeed = 19, handling = 18, nitro = 18 },
    };

    public List<Level> levels = new List<Level>
    {
        new Level { title = "Level 1", reward = 500, trackNumber = 1, difficulty = 4, totalLaps = 3, opponentCars = 3 },
        new Level { title = "Level 2", reward = 750, trackNumber = 2, difficulty = 6, totalLaps = 3, opponentCars = 3 },
        new Level { title = "Level 3", reward = 1000, trackNumber = 3, difficulty = 7, totalLaps = 3, opponentCars = 4 },
        new Level { title = "Level 4", reward = 1500, trackNumber = 4, difficulty = 8, totalLaps = 3, opponentCars = 4 },
        new Level { title = "Level 5", reward = 2000, trackNumber = 5, difficulty = 9, totalLaps = 4, opponentCars = 4 },
        new Level { title = "Level 6", reward = 3000, trackNumber = 6, difficulty = 10, totalLaps = 4, opponentCars = 5 },
        new Level { title = "Level 7", reward = 4000, trackNumber = 7, difficulty = 12, totalLaps = 4, opponentCars = 5 },
        new Level { title = "Level 8", reward = 5000, trackNumber = 8, difficulty = 14, totalLaps = 5, opponentCars = 5 },
        new Level { title = "Level 9", reward = 7500, trackNumber = 9, difficulty = 16, totalLaps = 5, opponentCars = 5 },
        new Level { title = "Level 10", reward = 10000, trackNumber = 10, difficulty = 18, totalLaps = 5, opponentCars = 5 },
    };

    public List<UserAvatar> avatars = new List<UserAvatar>
    {
        new UserAvatar { id = 0, avatarPrice = 0 },
        new UserAvatar { id = 1, avatarPrice = 5000 },
        new UserAvatar { id = 2, avatarPrice = 10000 },
        new UserAvatar { id = 3, avatarPrice = 20000 },
        new UserAvatar { id = 4, avatarPrice = 40000 },
        new UserAvatar { id = 5, avatarPrice = 80000 },
    };

    private void Awake()
    {
        DontDestroyOnLoad(this.gameObject);

        if (FindObjectsOfType(typeof(GameData)).Length > 1)
        {
            Destroy(this.gameObject);
            return;
        }

        if (!instance)
        {
            instance = this;
        }
    }
}
