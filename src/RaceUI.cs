/*
 * Drives the in-race HUD through coroutines that each restart themselves: a one-second
 * elapsed-time counter, a 0.2 s refresh of position, lap and time, a start-light sequence that
 * enables the cars, and a NOS gauge that drains while boost is on and refills otherwise. Button
 * handlers forward to the RaceManager found by name in Start. The pause, won and lost panels set
 * Time.timeScale or stop the timer, and the scene-change buttons reset the cars and restore
 * timeScale to 1 before loading.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class RaceUI : MonoBehaviour {

    public RaceManager raceManager;
    
    public GameObject ingamePanel;
    public GameObject pausePanel;

    public GameObject wonPanel;
    public GameObject lostPanel;

    public Text textCurrentLap;
    public Text textPosition;    
    public Text textTimer;
    public Image imageNOS;

    public Button buttonNOS;

    public bool isNOSOn = false;

    /// <summary>
    /// Whole elapsed seconds, incremented by the UpdateTimer coroutine and formatted by UpdateRace.
    /// </summary>
    int timer = 0;

    int currentCameraIndex = 0;
    public GameObject[] cameras;

    public GameObject startLights;
    public GameObject[] lights;
    int lightIndex = 0;

    private string timerFormatted = "";
    private int bestLap = -1;
    private float nosValue = 0f;

    // Use this for initialization
    void Start () {
        // An object named "RaceManager" with a RaceManager component must exist in the scene;
        // every coroutine below reads it.
        raceManager = GameObject.Find("RaceManager").GetComponent<RaceManager>();

        // Coroutines are started by name so that StopCoroutine("UpdateTimer") can stop the clock
        // later; the first timer tick waits zero seconds.
        StartCoroutine("UpdateTimer", 0);
        StartCoroutine("UpdateRace");
        StartCoroutine("SwitchLights");
        StartCoroutine("UpdateNOS");
    }

    /// <summary>
    /// Each pass waits 0.05 s and starts a fresh copy of itself, so it loops for the object's
    /// lifetime; the gauge only changes while the state is GAME_GO.
    /// </summary>
    IEnumerator UpdateNOS()
    {
        yield return new WaitForSeconds(0.05f);

        if(raceManager.currentGameState == RaceManager.GAME_STATES.GAME_GO)
        {
            if (isNOSOn)
            {
                // Draining 0.01 every 0.05 s is 0.2 per second, so a full gauge lasts about 5 s;
                // refilling 0.001 per tick is 0.02 per second, about 50 s from empty to full.
                nosValue -= 0.01f;
                if(nosValue <= 0)
                {
                    NOSOff();
                }
            }
            else
            {
                nosValue = Mathf.Min(nosValue + 0.001f, 1f);
            }

            // nosValue can go one step below zero before NOSOff runs; this check keeps that value
            // out of fillAmount.
            if(nosValue <= 1f && nosValue >= 0f)
            {
                imageNOS.fillAmount = nosValue;
            }
        }

        StartCoroutine("UpdateNOS");
    }

    IEnumerator UpdateTimer(float delay)
    {
        // WaitForSeconds uses scaled time, so while the pause panel sets timeScale to 0 the clock
        // does not advance.
        yield return new WaitForSeconds(delay);

        timer += 1;

        StartCoroutine("UpdateTimer", 1);
    }

    IEnumerator UpdateRace()
    {
        yield return new WaitForSeconds(0.2f);

        // Position is shown out of the opponents plus the player's car, and the lap is shown
        // one-based.
        textPosition.text = raceManager.currentPosition + "/" + (raceManager.totalOpponentCars + 1);

        textCurrentLap.text = (raceManager.myCar.currentLap + 1) + "/" + raceManager.totalLaps;

        System.TimeSpan t = System.TimeSpan.FromSeconds(timer);
        // For example, timer 125 gives "02:05"; Minutes wraps at 60, so the hour is dropped.
        timerFormatted = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
        textTimer.text = timerFormatted;

        StartCoroutine("UpdateRace");
    }

    /// <summary>
    /// One light turns on per second for indices 0, 1 and 2; on the fourth pass the lights hide and
    /// all cars are enabled, about 4 s after Start. lights must hold at least three entries.
    /// </summary>
    IEnumerator SwitchLights()
    {
        yield return new WaitForSeconds(1f);

        if(lightIndex > 2)
        {
            startLights.SetActive(false);
            raceManager.EnableAllCars();
        }
        else
        {
            lights[lightIndex].SetActive(true);
            lightIndex++;
            StartCoroutine("SwitchLights");
        }
    }

    public void NOSOn()
    {
        // Boost needs more than 0.1 in the gauge; the button stays hidden until NOSOff shows it
        // again.
        if (nosValue > 0.1f)
        {
            isNOSOn = true;
            
            buttonNOS.gameObject.SetActive(false);

            raceManager.NOSOn();
            SFXManager.instance.PlaySound("nos");
        }
        
    }

    public void NOSOff()
    {        
        isNOSOn = false;
        
        buttonNOS.gameObject.SetActive(true);

        raceManager.NOSOff();        
    }
    
    public void UpdateLap(int currentLap, int totalLaps)
    {
        if (currentLap > totalLaps)
        {
            currentLap = totalLaps;
        }
        else if (currentLap == 0)
        {
            currentLap = 1;
        }

    }


    public void UpdateBestLap(int time)
    {
        // -1 means no lap has been recorded yet; the first time is taken as is, and after that
        // only smaller times replace it.
        if (bestLap == -1)
        {
            bestLap = time;
        }
        else
        {
            if (time < bestLap)
            {
                bestLap = time;
            }
        }
    }

    public void UpdateTimer(int time)
    {

    }

    public void RotateNeedle(float angle)
    {
        angle *= 0.7f;
    }

    string GetTimeString(int t)
    {        
        var ts = new System.TimeSpan(0,0, t);       
        // For example, 125 seconds gives "2:05"; TotalMinutes does not wrap at an hour.
        return string.Format("{0}:{1:00}", (int)ts.TotalMinutes, ts.Seconds);
    }

    public void ChangeCamera()
    {
        raceManager.ChangeCamera();

    }

    public void ResetCar()
    {
        raceManager.ResetCar();
    }

    public void ButtonNextLevel()
    {        
        raceManager.ResetAllCars();

        // timeScale persists across scene loads, so it is reset here in case the pause panel had
        // set it to 0.
        Time.timeScale = 1f;
        Application.LoadLevel(Application.loadedLevel + 1);
    }

    public void ButtonRestartLevel()
    {        
        raceManager.ResetAllCars();

        Time.timeScale = 1f;        
        Application.LoadLevel(Application.loadedLevel);
    }

    public void ButtonMainMenu()
    {       
        raceManager.ResetAllCars();        

        Time.timeScale = 1f;
        Application.LoadLevel(0);
    }

    public void ShowPausePanel()
    {
		UIData._Instance.ShowAd ("show");
        pausePanel.SetActive(true);
        Time.timeScale = 0f;
    }

    public void HidePausePanel()
    {
        Time.timeScale = 1f;
        pausePanel.SetActive(false);
		print ("ShowpauseAd");
	
		print ("ShowpauseAd");
    }

    public void ShowWonPanel()
    {
		UIData._Instance.ShowAd ("noshow");
        // Stopping the clock freezes the timer text that the lose panel copies as the final time.
        StopCoroutine("UpdateTimer");
        wonPanel.SetActive(true);
        lostPanel.SetActive(false);

		print ("ShowWOnAd");

    }

    public void ShowLostPanel()
    {
		
		UIData._Instance.ShowAd ("noshow");
        StopCoroutine("UpdateTimer");
        wonPanel.SetActive(false);
        lostPanel.SetActive(true);	

		print ("ShowLostAd");
    }

    public void HideWonLostPanel()
    {
        wonPanel.SetActive(false);
        lostPanel.SetActive(false);
    }
}
