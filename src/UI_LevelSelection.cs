/*
 * Level browser that wraps an index over GameData.instance.levels and shows the thumbnail, title,
 * reward, difficulty, laps and opponents of the level at that index. A level's unlock state is
 * read from the PlayerPrefs key "isLevel" plus the index plus "Unlocked". Only unlocked levels
 * write the UR_ keys that the Race button reads, and only they show the race button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_LevelSelection : MonoBehaviour {

    public GameObject imageLocked;

    public Image imageTrack;

    public Text textTitle;
    public Text textReward;
    public Image imageDifficultyBar;
    public Text textOpponents;
    public Text textTotalLaps;

    public int currentLevel;

	// Use this for initialization
	void Start () {
        // Start and OnEnable both refresh the display, so on the first activation it is filled
        // twice.
        UIManager.instance.GetPanel(UIManager.PANELNAME.PANEL_BOTTOM).GetComponent<UI_BottomBar>().HideButtons();
        ShowLevelDetails();
    }

    void OnEnable()
    {
        UIManager.instance.GetPanel(UIManager.PANELNAME.PANEL_BOTTOM).GetComponent<UI_BottomBar>().HideButtons();
        ShowLevelDetails();
    }

    public void NextLevel()
    {
        currentLevel++;

        if(currentLevel >= GameData.instance.levels.Count)
        {
            currentLevel = 0;
        }

        ShowLevelDetails();        
    }

    public void PreviousLevel()
    {
        currentLevel--;

        if (currentLevel < 0)
        {
            currentLevel = GameData.instance.levels.Count-1;
        }

        ShowLevelDetails();
    }

    public void ShowLevelDetails()
    {
        Level thisLevel = GameData.instance.levels[currentLevel];

        imageTrack.sprite = Resources.Load<Sprite>("TrackThumbnails/" + thisLevel.trackNumber);

        // A missing key defaults to 0, meaning locked; e.g. level index 2 is playable only when
        // "isLevel2Unlocked" is 1.
        if (PlayerPrefs.GetInt("isLevel" + currentLevel + "Unlocked", 0) == 1)
        {
            imageLocked.SetActive(false);

            // Browsing onto a locked level leaves the UR_ values of the last unlocked one, but the
            // race button is hidden for locked levels.
            PlayerPrefs.SetInt("UR_Level", currentLevel);
            PlayerPrefs.SetInt("UR_TrackNumber", thisLevel.trackNumber);
            PlayerPrefs.SetInt("UR_Difficulty", thisLevel.difficulty);
            PlayerPrefs.SetInt("UR_TotalLaps", thisLevel.totalLaps);

            UIManager.instance.GetPanel(UIManager.PANELNAME.PANEL_BOTTOM).GetComponent<UI_BottomBar>().ShowRaceButton();
            

        }
        else
        {
            imageLocked.SetActive(true);
            UIManager.instance.GetPanel(UIManager.PANELNAME.PANEL_BOTTOM).GetComponent<UI_BottomBar>().HideRaceButton();
        }

        textTitle.text = thisLevel.title;
        textReward.text = thisLevel.reward.ToString("N0");

        // Difficulty is shown out of 20, e.g. 10 fills half the bar.
        imageDifficultyBar.fillAmount = thisLevel.difficulty / 20f;
        textTotalLaps.text = "总圈数: " + thisLevel.totalLaps.ToString();
        textOpponents.text = "对手: " + thisLevel.opponentCars.ToString();
        
    }
}
