/*
 * Bottom navigation bar: toggles sound, opens a store page, and moves the Race button from car
 * selection to level selection to loading the chosen track. Other panels call its Show and Hide
 * methods to swap the back and sound buttons and to show or hide the race and buy buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_BottomBar : MonoBehaviour {

    public Sprite spriteSoundOn;
    public Sprite spriteSoundOff;
    public Button buttonSound;
    public Button buttonBuyCar;
    public Button buttonBack;
    public Button buttonRace;
    public Text textCarPrice;

    // Use this for initialization
    void Start () {
        UpdateButtons();
    }

    public void Button_Rate_Clicked()
    {

        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.racinggame");

    }

    public void Button_MoreGames_Clicked()
    {

        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.racinggame");

    }

    public void Button_Sound_Clicked()
    {
        // Flips the saved sound flag through GAME, then redraws the icon from the new value.
        GAME.instance.UpdateSound(!GAME.instance.user.isSoundEnabled);
        UpdateButtons();
    }

    public void Button_Leaderboard_Clicked()
    {
        SocialManager.instance.ShowLeaderboard();
    }


    public void Button_Race_Clicked()
    {

		UIData._Instance.ShowAd ("main");

		print ("点击1");

        // From level selection this loads the scene "Track" plus UR_TrackNumber, which
        // UI_LevelSelection writes only for unlocked levels; if the key was never set, GetInt
        // gives 0 and "Track0" is loaded.
        if (UIManager.instance.GetCurrentPanel() == UIManager.PANELNAME.PANEL_LEVELSELECTION)
        {
			print ("进入游戏1");

            Application.LoadLevel("Track" + PlayerPrefs.GetInt("UR_TrackNumber"));
        }
        else if (UIManager.instance.GetCurrentPanel() == UIManager.PANELNAME.PANEL_CARSELECTION)
        {
            UIManager.instance.OpenPanel(UIManager.PANELNAME.PANEL_LEVELSELECTION, false);

			print ("11111111111111111111111111");
        }
        else
        {
            // Any panel other than car or level selection, such as the main menu, leads to car
            // selection.
            UIManager.instance.OpenPanel(UIManager.PANELNAME.PANEL_CARSELECTION, false);

			print ("22222222222222222222222222222");
        }
    }

    public void Button_Back_Clicked()
    {
        // Back is handled first, so the checks below see the panel reached by going back.
        UIManager.instance.BackButtonClicked();
        if(UIManager.instance.GetCurrentPanel() == UIManager.PANELNAME.PANEL_MAINMENU)
        {
            ShowButtons();
            HideBuyButton();
        }
        if(UIManager.instance.GetCurrentPanel() == UIManager.PANELNAME.PANEL_CARSELECTION)
        {
            // Going back to car selection shows the race button again, which a locked level may
            // have hidden.
            ShowRaceButton();
        }
    }
    
    void UpdateButtons()
    {
        if (GAME.instance.user.isSoundEnabled)
        {
            buttonSound.image.sprite = spriteSoundOn;            
        }
        else
        {

            buttonSound.image.sprite = spriteSoundOff;            
        }
    }
    
    /// <summary>
    /// Sub-panels show Back and hide Sound; ShowButtons restores the main-menu layout.
    /// </summary>
    public void HideButtons()
    {
        buttonBack.gameObject.SetActive(true);
        buttonSound.gameObject.SetActive(false);
    }
    
    public void ShowButtons()
    {
        buttonBack.gameObject.SetActive(false);
        buttonSound.gameObject.SetActive(true);
    }

    public void HideRaceButton()
    {
        buttonRace.gameObject.SetActive(false);
    }

    public void ShowRaceButton()
    {
        buttonRace.gameObject.SetActive(true);
    }

    public void ShowBuyButton(int price)
    {
        buttonBuyCar.gameObject.SetActive(true);
        textCarPrice.text = price.ToString("N0");
    }

    public void HideBuyButton()
    {
        buttonBuyCar.gameObject.SetActive(false);
    }
}
