/*
 * Shop panel that passes a product id on to the purchase call and, once a purchase succeeds,
 * either adds coins for one of the two coin packages or records that ads are removed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Shop : MonoBehaviour {
    public GameObject buyBtn;

    void Start () {
		
	}    
	
	
	void Update () {
		
	}

    public void BuyPackage(string pid)
    {
        print("支付");
        UIData._Instance.buyshow(pid);


    }
    public void buysuccess(string pid)
    {
        
        // Product ids that match none of these three strings change nothing.
        if(pid== "libao1")
        {
            
            GAME.instance.user.coins += 45000;
            GAME.instance.SaveUser();
            UIManager.instance.GetPanel(UIManager.PANELNAME.PANEL_TOP).GetComponent<UI_TopBar>().UpdateUserDetails();

        }
        else if (pid == "libao2")
        {
            
            GAME.instance.user.coins += 95000;
            GAME.instance.SaveUser();
            UIManager.instance.GetPanel(UIManager.PANELNAME.PANEL_TOP).GetComponent<UI_TopBar>().UpdateUserDetails();
        }
        else if (pid == "removeads")
        {
            // The ads flag is stored in PlayerPrefs so it persists between sessions, while the
            // banner and the buy button are hidden right away.
            UnityEngine.PlayerPrefs.SetInt("ads", 1);
            UIData._Instance.hideAdBN();
            buyBtn.SetActive(false);
        }
    }
   
}
