using UnityEngine;

// The game's bridge to the ad and payment SDK.
public class UIData : MonoBehaviour
{
    public static UIData _Instance = null;

    private void Awake()
    {
        DontDestroyOnLoad(this.gameObject);

        if (FindObjectsOfType(typeof(UIData)).Length > 1)
        {
            Destroy(this.gameObject);
            return;
        }

        if (!_Instance)
        {
            _Instance = this;
        }
    }

    // No ads once the player bought removeads (UI_Shop.buysuccess).
    public void ShowAd(string type)
    {
        if (PlayerPrefs.GetInt("ads", 0) == 1)
        {
            return;
        }
        AdPaySdk.ShowAd(type);
    }

    public void hideAdBN()
    {
        AdPaySdk.HideBanner();
    }

    public void ShowRewardedVideo()
    {
        AdPaySdk.PlayRewardedVideo(() => UIManager.instance.GetPanel(UIManager.PANELNAME.PANEL_TOP).GetComponent<UI_TopBar>().viewsuccess());
    }

    public void buyshow(string pid)
    {
        AdPaySdk.Pay(pid, () => FindObjectOfType<UI_Shop>().buysuccess(pid));
    }
}
