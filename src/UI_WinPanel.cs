/*
 * Win screen that, each time it is enabled, finds the race UI, fills in the level's title, reward,
 * position, time and track thumbnail, unlocks the next level and pays out the reward. NextLevel
 * writes the next level's settings to PlayerPrefs and then loads that level's track scene by name.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_WinPanel : MonoBehaviour
{
    public RaceUI raceUI;
    public Image imageTrack;
    public Text textLevelTitle, textReward, textPosition, textTime;
    public GameObject buttonNextLevel, buttonLeaderboard;

    public void OnEnable()
    {
        raceUI = GameObject.Find("RaceUI").GetComponent<RaceUI>();
        UpdateDetails();
        buttonLeaderboard.SetActive(false);
    }
    public void UpdateDetails()
    {
        int id = raceUI.raceManager.levelID;
        Level level = GameData.instance.levels[id];
        textLevelTitle.text = level.title;
        textReward.text = level.reward.ToString();
        // The player is always shown in first place out of every car, so 5 opponents display as
        // 1/6.
        textPosition.text = "1/" + (raceUI.raceManager.totalOpponentCars + 1);
        textTime.text = raceUI.textTimer.text;
        imageTrack.sprite = Resources.Load<Sprite>("TrackThumbnails/" + level.trackNumber);
        // With 10 levels, id 9 and any higher id hide the next-level button because no level
        // follows them.
        if(GameData.instance.levels.Count-1<= id)
        {
            buttonNextLevel.SetActive(false);
        }else
        {
            buttonNextLevel.SetActive(true);
        }
        GAME.instance.UnlockLevel(id + 1);
        GAME.instance.user.coins += level.reward;
        GAME.instance.SaveUser();
    }

    public void Home()
    {
        Application.LoadLevel(0);
    }

    public void NextLevel()
    {
        int id = raceUI.raceManager.levelID;
        Level level = GameData.instance.levels[id + 1];
        PlayerPrefs.SetInt("UR_Level", id + 1);
        PlayerPrefs.SetInt("UR_TrackNumber", level.trackNumber);
        PlayerPrefs.SetInt("UR_Difficulty", level.difficulty);
        PlayerPrefs.SetInt("UR_TotalLaps", level.totalLaps);
        // The scene name is built from the track number, so track 3 loads the scene Track3.
        Application.LoadLevel("Track" + level.trackNumber);
    }

    public void ShowLeaderboard()
    {
        SocialManager.instance.ShowLeaderboard();
    }

    public void FacebookShare()
    {
        SocialManager.instance.ShareLink();
    }
}
