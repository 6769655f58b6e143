using UnityEngine;
using System.Collections.Generic;

public class GI_Garage : MonoBehaviour
{
    public GameObject cameraMoving3D;
    public GameObject cameraStill3D;

    public GameObject currentCarObject;
    public Car myCar;

    public List<GameObject> carObjects = new List<GameObject>();

    void Start()
    {
        foreach (Car car in GameData.instance.cars)
        {
            // A blank model: the cars' art is missing.
            GameObject carObject = new GameObject("Car" + car.id);
            carObject.transform.parent = transform;
            carObject.SetActive(false);
            carObjects.Add(carObject);
        }

        SetActiveTrue(ShowCarById(GAME.instance.user.currentCarId));
    }

    public GameObject ShowCarById(int id)
    {
        if (currentCarObject)
        {
            currentCarObject.SetActive(false);
        }
        myCar = GameData.instance.cars[id];
        currentCarObject = carObjects[id];
        return currentCarObject;
    }

    public void SetActiveTrue(GameObject carObject)
    {
        carObject.SetActive(true);
    }
}
