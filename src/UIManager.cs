using UnityEngine;
using System.Collections.Generic;

public class UIManager : MonoBehaviour
{
    public enum PANELNAME { PANEL_MAINMENU, PANEL_CARSELECTION, PANEL_LEVELSELECTION, PANEL_TOP, PANEL_BOTTOM }

    public static UIManager instance;

    // The panels of the menu scene, in the order of PANELNAME.
    public GameObject[] panels;

    private List<PANELNAME> openedPanels = new List<PANELNAME> { PANELNAME.PANEL_MAINMENU };

    void Awake()
    {
        instance = this;
    }

    public GameObject GetPanel(PANELNAME panelName)
    {
        return panels[(int)panelName];
    }

    public PANELNAME GetCurrentPanel()
    {
        return openedPanels[openedPanels.Count - 1];
    }

    public void OpenPanel(PANELNAME panelName, bool keepCurrentPanel)
    {
        if (!keepCurrentPanel)
        {
            GetPanel(GetCurrentPanel()).SetActive(false);
        }
        openedPanels.Add(panelName);
        GetPanel(panelName).SetActive(true);
    }

    public void BackButtonClicked()
    {
        GetPanel(GetCurrentPanel()).SetActive(false);
        openedPanels.RemoveAt(openedPanels.Count - 1);
        GetPanel(GetCurrentPanel()).SetActive(true);
    }
}
