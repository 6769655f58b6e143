/*
 * Top bar that shows the player's coin total and avatar, and runs a rewarded-video flow: view
 * opens the offer panel, viewsure requests the video, and viewsuccess closes the offer, shows a
 * confirmation panel, adds 100 coins and saves them.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_TopBar : MonoBehaviour
{
    public Image imageAvatar;
    public Text textCoins;
    public GameObject buttonVideo;
    public GameObject viewgetcoinpanel, getcoinsurepanel;
    // Use this for initialization
    void Start()
    {
        UpdateUserDetails();
    }
    private void OnEnable()
    {
        // OnEnable runs before Start, so it skips the refresh while GAME.instance is null and
        // leaves that refresh to Start.
        if (GAME.instance != null)
        {
            UpdateUserDetails();
        }
    }
    public void UpdateUserDetails()
    {
        // The N0 format adds group separators and drops decimals, so 45000 displays as 45,000
        // under an English culture.
        textCoins.text = GAME.instance.user.coins.ToString("N0");
        imageAvatar.sprite = Resources.Load<Sprite>("Avatars/" + GAME.instance.user.currentAvatarId);
    }
    // Update is called once per frame
    void Update()
    {
    }
    

    #region Do button functions
    public void view()
    {
        UIData._Instance.ShowAd("main");
        viewgetcoinpanel.SetActive(true);
    }
    public void viewsure()
    {
        print("看视频");
        UIData._Instance.ShowRewardedVideo();
    }
    public void closepanel(GameObject panel)
    {
        UIData._Instance.hideAdBN();
        panel.SetActive(false);
    }
    public void viewsuccess()
    {
        UIData._Instance.hideAdBN();
        viewgetcoinpanel.SetActive(false);
        UIData._Instance.ShowAd("main");
        getcoinsurepanel.SetActive(true);
        GAME.instance.user.coins += 100;
        GAME.instance.SaveUser();
        UIManager.instance.GetPanel(UIManager.PANELNAME.PANEL_TOP).GetComponent<UI_TopBar>().UpdateUserDetails();
    }

    
    #endregion
}
