/*
 * Lose screen: each time it is enabled, it finds the RaceUI by name and fills in the level title,
 * finishing position, final time and track thumbnail. It then credits a fixed 50 coins to the user
 * and saves.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_LosePanel : MonoBehaviour
{
    public RaceUI raceUI;

    public Image imageTrack;
    public Text textLevelTitle;
    public Text textReward;
    public Text textPosition;
    public Text textTime;

    public GameObject buttonLeaderboard;

    public void OnEnable()
    {
        raceUI = GameObject.Find("RaceUI").GetComponent<RaceUI>();

        UpdateDetails();
        buttonLeaderboard.SetActive(false);
    }

    public void UpdateDetails()
    {
        // The race manager's levelID indexes GameData.instance.levels, the same list the level
        // browser uses.
        int levelID = raceUI.raceManager.levelID;

        Level thisLevel = GameData.instance.levels[levelID];

        textLevelTitle.text = thisLevel.title;
        textReward.text = "50";

        textPosition.text = raceUI.raceManager.myCarEndPosition + "/" + (raceUI.raceManager.totalOpponentCars + 1);
        // Copies the displayed timer text, which stopped advancing when ShowLostPanel stopped the
        // UpdateTimer coroutine.
        textTime.text = raceUI.textTimer.text;

        imageTrack.sprite = Resources.Load<Sprite>("TrackThumbnails/" + thisLevel.trackNumber);

        // The 50 coins are added and saved on every OnEnable, matching the "50" shown as the
        // reward.
        GAME.instance.user.coins += 50;
        GAME.instance.SaveUser();
    }
    

    public void Home()
    {
        Application.LoadLevel(0);
    }

    public void RestartLevel()
    {
        Application.LoadLevel(Application.loadedLevel);
    }

    public void ShowLeaderboard()
    {
        SocialManager.instance.ShowLeaderboard();
    }
}
