using UnityEngine;
using System.Collections.Generic;

// The engine's physics are not rebuilt: a car goes on along the track by its speed.
public class RaceCar
{
    public const float lapLength = 1000f;

    public float speed;
    public float distance;
    public int currentLap { get { return (int)(distance / lapLength); } }

    public void Drive(float boost)
    {
        distance += speed * boost * Time.deltaTime;
    }
}

public class RaceManager : MonoBehaviour
{
    public enum GAME_STATES { GAME_READY, GAME_GO, GAME_OVER }

    public GAME_STATES currentGameState = GAME_STATES.GAME_READY;

    public RaceUI raceUI;
    public GameObject[] cameras;

    public int levelID;
    public int totalLaps;
    public int totalOpponentCars;
    public int currentPosition = 1;
    public int myCarEndPosition;

    public RaceCar myCar;

    private List<RaceCar> cars;
    private float nitroBoost;
    private bool isNOSOn;
    private int currentCamera = 0;

    void Start()
    {
        levelID = PlayerPrefs.GetInt("UR_Level");
        totalLaps = PlayerPrefs.GetInt("UR_TotalLaps");
        int difficulty = PlayerPrefs.GetInt("UR_Difficulty");
        totalOpponentCars = GameData.instance.levels[levelID].opponentCars;

        Car car = GameData.instance.cars[GAME.instance.user.currentCarId];
        myCar = new RaceCar { speed = car.topSpeed * 5f };
        nitroBoost = 1f + car.nitro / 20f;

        cars = new List<RaceCar> { myCar };
        for (int i = 0; i < totalOpponentCars; i++)
        {
            cars.Add(new RaceCar { speed = difficulty * 5f * (1f - 0.04f * i) });
        }
    }

    void Update()
    {
        if (currentGameState != GAME_STATES.GAME_GO)
        {
            return;
        }

        foreach (RaceCar car in cars)
        {
            car.Drive(car == myCar && isNOSOn ? nitroBoost : 1f);
        }
        currentPosition = 1 + cars.FindAll(p => p.distance > myCar.distance).Count;

        if (myCar.currentLap >= totalLaps)
        {
            currentGameState = GAME_STATES.GAME_OVER;
            myCarEndPosition = currentPosition;
            if (myCarEndPosition == 1)
            {
                raceUI.ShowWonPanel();
            }
            else
            {
                raceUI.ShowLostPanel();
            }
        }
    }

    public void EnableAllCars()
    {
        currentGameState = GAME_STATES.GAME_GO;
    }

    public void NOSOn()
    {
        isNOSOn = true;
    }

    public void NOSOff()
    {
        isNOSOn = false;
    }

    public void ChangeCamera()
    {
        cameras[currentCamera].SetActive(false);
        currentCamera = (currentCamera + 1) % cameras.Length;
        cameras[currentCamera].SetActive(true);
    }

    // Back to the start of the current lap, the last checkpoint.
    public void ResetCar()
    {
        myCar.distance = myCar.currentLap * RaceCar.lapLength;
    }

    public void ResetAllCars()
    {
        currentGameState = GAME_STATES.GAME_READY;
        foreach (RaceCar car in cars)
        {
            car.distance = 0;
        }
    }
}
