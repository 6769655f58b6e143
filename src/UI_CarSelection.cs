/*
 * Car browsing panel: cycles an index over GameData.instance.cars, asks the GI_Garage to show that
 * car, and fills the stat bars, name and lock state from the garage's myCar. Browsing onto an
 * owned car makes it the current car and saves at once; an unowned car shows its price on the
 * bottom bar's buy button. Buying deducts coins, unlocks the car through GAME and refreshes the
 * display, and with too few coins a prompt panel opens.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_CarSelection : MonoBehaviour {


	public int currentCar = 0;
	
	public GameObject carsParent;
	public GameObject currentCarObject;

	public Image imageBrakes;
	public Image imageTopSpeed;
	public Image imageHandling;
	public Image imageNitro;
    public Image imageLocked;

    public Text textNameOfCar;
    
    public GI_Garage GIGarage;

    public GameObject nocoin;

    public GameObject viewgetcoinpanel;

	void OnEnable()
	{
        // Entering the panel swaps the bottom bar to Back, starts from the saved current car and
        // switches the garage to the still camera.
        UIManager.instance.GetPanel(UIManager.PANELNAME.PANEL_BOTTOM).GetComponent<UI_BottomBar>().HideButtons();

		currentCar = GAME.instance.user.currentCarId;

        currentCarObject =  GIGarage.currentCarObject;

        UpdateCarDetails();

        GIGarage.cameraMoving3D.gameObject.SetActive(false);
        GIGarage.cameraStill3D.gameObject.SetActive(true);
    }

	public void NextCar()
	{

        UIData._Instance.ShowAd("main");

		// The index wraps both ways: with 5 cars, NextCar from 4 gives 0 and PreviousCar from 0
		// gives 4.
		currentCar++;

		if(currentCar >= GameData.instance.cars.Count)
		{
			currentCar = 0;
		}

		ShowCurrentCar ();
	}

	public void PreviousCar()
	{
        UIData._Instance.ShowAd("main");

        currentCar--;
		if(currentCar < 0)
		{
			currentCar = GameData.instance.cars.Count - 1;
		}

		ShowCurrentCar ();
	}

	void ShowCurrentCar()
	{		
        currentCarObject = GIGarage.ShowCarById(currentCar);


        GIGarage.SetActiveTrue(currentCarObject);

        UpdateCarDetails ();
	}

	public void Button_Buy_Clicked()
	{

        // Buying uses the garage's myCar, not the currentCar index.
        Car thisCar = GIGarage.myCar;

        if (GAME.instance.user.coins >= thisCar.carPrice)
		{
			GAME.instance.user.coins -= thisCar.carPrice;


			Debug.Log("Unlocking Car " + thisCar.carName);
			GAME.instance.UnlockCar(thisCar);
            
            UpdateCarDetails();

            UIManager.instance.GetPanel(UIManager.PANELNAME.PANEL_TOP).GetComponent<UI_TopBar>().UpdateUserDetails();
        }
		else
		{
            
            UIData._Instance.ShowAd("main");
            nocoin.SetActive(true);


            Debug.Log ("Not enough cash to unlock this car");
		}
	}

    public void hidenocoin()
    {
        nocoin.SetActive(false);
    }

    public void gogetcoin()
    {
        UIData._Instance.hideAdBN();
        nocoin.SetActive(false);
        UIData._Instance.ShowAd("main");
        
        // Closes the not-enough-coins prompt and opens the coin panel instead.
        viewgetcoinpanel.SetActive(true);
    }



    void UpdateCarDetails()
	{
        Car thisCar = GIGarage.myCar;

		// Each stat is divided by 20, so 20 fills the bar, e.g. topSpeed 15 gives 0.75;
		// Image.fillAmount clamps values above 1.
		imageBrakes.fillAmount = thisCar.brakes / 20f;
		imageTopSpeed.fillAmount = thisCar.topSpeed / 20f;
		imageNitro.fillAmount = thisCar.nitro / 20f;
		imageHandling.fillAmount = thisCar.handling / 20f;

        textNameOfCar.text = thisCar.carName.ToUpper();

        if (GAME.instance.user.carsOwned.Find(p => p.id == thisCar.id) != null)
        {
            UIManager.instance.GetPanel(UIManager.PANELNAME.PANEL_BOTTOM).GetComponent<UI_BottomBar>().HideBuyButton();
            imageLocked.gameObject.SetActive(false);

            // Selection has no separate confirm step: showing an owned car is enough to make it
            // current and save.
            GAME.instance.user.currentCarId = thisCar.id;
            GAME.instance.SaveCars();
        }
        else
        {
            UIManager.instance.GetPanel(UIManager.PANELNAME.PANEL_BOTTOM).GetComponent<UI_BottomBar>().ShowBuyButton(thisCar.carPrice);
            imageLocked.gameObject.SetActive(true);
        }
	}
}
