/*
 * Persistent single instance that shows the platform leaderboard UI and opens a Facebook share
 * page for the store link of the current platform. Duplicate copies destroy themselves in Awake,
 * so the first copy stays as instance.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class SocialManager : MonoBehaviour {

    public static SocialManager instance;

    public string leaderboardID = "";
    public string gameTitle;

    public string androidStoreLink;
    public string iosStoreLink;

    public string shareMessage;

    public string sharePicture;

    private void Awake()
    {
        DontDestroyOnLoad(this.gameObject);

        if (FindObjectsOfType(typeof(SocialManager)).Length > 1)
        {
            Destroy(this.gameObject);
            return;
        }

        if (!instance)
        {
            instance = this;
        }
    }

    public void ShowLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void ShareLink()
    {
        // Every platform other than iPhone gets the Android link; the link is URL-escaped before
        // being passed as the u query parameter.
        string link = Application.platform == RuntimePlatform.IPhonePlayer ? iosStoreLink : androidStoreLink;
        Application.OpenURL("https://www.facebook.com/sharer/sharer.php?u=" + System.Uri.EscapeDataString(link));
    }
}
