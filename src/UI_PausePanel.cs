/*
 * Pause menu that stops game time while enabled and offers resume, a restart that asks for
 * confirmation, and a return to the first scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PausePanel : MonoBehaviour
{
    public GameObject restartpanel;

    void OnEnable()
    {
        Time.timeScale = 0;
    }

    public void ButtonRestart()
    {
        UIData._Instance.ShowAd("main");
        restartpanel.SetActive(true);
    }
    public void close()
    {
        UIData._Instance.hideAdBN();
        restartpanel.SetActive(false);
    }
    public void sure()
    {
        UIData._Instance.hideAdBN();
        restartpanel.SetActive(false);
        // Time scale carries over when a scene loads, so it is reset before reloading; otherwise
        // the reloaded scene would start frozen.
        Time.timeScale = 1;
        Application.LoadLevel(Application.loadedLevel);
    }

    public void ButtonHome()
    {
        Time.timeScale = 1;
        Application.LoadLevel(0);
    }

    public void ButtonResume()
    {
        gameObject.SetActive(false);
        Time.timeScale = 1;
     
        print("ShowpauseAd");
    }
}
