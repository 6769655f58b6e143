/*
 * Builds the avatar grid each time the panel is enabled by cloning the itemAvatar template once
 * per GameData avatar, naming each clone by its avatar id and marking unowned ones with a lock and
 * price. Selecting an item either switches to an avatar the user owns or, with enough coins, buys
 * it and switches; both paths save through GAME. The selection marker is moved out of the grid,
 * slid toward the chosen item by Update and parented to it on arrival. Clones carry the
 * "AvatarItem" tag so the next refresh can find and destroy them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UI_AvatarSelection : MonoBehaviour {
   

    public GameObject itemAvatar;

    public Sprite imageAvatarSelected;
    public Sprite imageAvatarLocked;

    public GameObject imageSelected;

    public Vector3 vTarget;


    public GameObject genghuanpanel;

    private bool isMoving;


    void OnEnable()
    {
        RefreshAvatars();
    }

    public void SelectAvatar(GameObject avatarItem)
    {

		UIData._Instance.ShowAd("main");

        genghuanpanel.SetActive(true);
        GameObject currentAvatarObject = itemAvatar.transform.parent.Find(GAME.instance.user.currentAvatarId.ToString()).gameObject;
        if (currentAvatarObject != null)
        {

            // Hides the status overlay on the item of the avatar that was current before this
            // selection.
            currentAvatarObject.transform.Find("Image_Status").gameObject.SetActive(false);

        }

        // Clone names are set to the avatar id in ShowAvatars, so parsing the name recovers the
        // id; a non-numeric name throws.
        int avatarId = int.Parse(avatarItem.name);        									//gets the avatar id

		// Check if user has unlocked the avatar
		UserAvatar unlockedAvatar = GAME.instance.user.avatarsOwned.Find(p => p.id == avatarId);

		if (unlockedAvatar != null) 
		{
			// Change the selected avatar

			// Set the user's avatar id
			GAME.instance.user.currentAvatarId = unlockedAvatar.id;

			// Save the user's avatar
			GAME.instance.SaveAvatars();

			// Owned avatar: only the current id changes and the marker is moved after a short
			// wait.
			StartCoroutine("SelectAvatarObject");

		}
		else 
		{
			// User hasn't unlocked

			UserAvatar thisAvatar = GameData.instance.avatars.Find(p => p.id == avatarId);

			// Unowned and not enough coins: nothing changes and nothing is shown.
			if(GAME.instance.user.coins >= thisAvatar.avatarPrice)
			{
				// Has coins, unlock
				GAME.instance.user.coins -= thisAvatar.avatarPrice;
				GAME.instance.UnlockAvatar(thisAvatar);

                // Set the user's avatar id
                GAME.instance.user.currentAvatarId = thisAvatar.id;

                // Save the user's avatar
                GAME.instance.SaveAvatars();

				
				UIManager.instance.GetPanel(UIManager.PANELNAME.PANEL_TOP).GetComponent<UI_TopBar>().UpdateUserDetails();
				
				// Rebuilding the grid removes the lock from the bought item, and ShowAvatars ends
				// by starting SelectAvatarObject, which moves the marker.
				RefreshAvatars();
			}
		}
	}

    void Update()
    {
        if (isMoving)
        {
            // Each frame covers 15% of the remaining distance, and the marker snaps into place
            // once closer than 0.05 units.
            imageSelected.transform.position = Vector3.Slerp(imageSelected.transform.position, vTarget, 0.15f);

            if (Vector3.Distance(imageSelected.transform.position, vTarget) < 0.05f)
            {
                isMoving = false;
                
                GameObject currentAvatarObject = itemAvatar.transform.parent.Find(GAME.instance.user.currentAvatarId.ToString()).gameObject;

                // Parenting the marker to the selected item makes it move with that item
                // afterwards.
                imageSelected.transform.parent = currentAvatarObject.transform;
                imageSelected.transform.localPosition = Vector3.zero;
            }

        }
    }

    IEnumerator SelectAvatarObject()
    {
        yield return new WaitForSeconds(0.1f);

        GameObject currentAvatarObject = itemAvatar.transform.parent.Find(GAME.instance.user.currentAvatarId.ToString()).gameObject;
        currentAvatarObject.transform.Find("Image_Status").gameObject.SetActive(false);
        currentAvatarObject.transform.Find("Image_Status/Text_Price").GetComponent<Text>().text = "";

        vTarget = currentAvatarObject.transform.position;
        imageSelected.SetActive(true);
        // The marker is moved up to the grid's parent before sliding, so it is no longer a child
        // of any item.
        imageSelected.transform.parent = itemAvatar.transform.parent.parent;
        isMoving = true;

        UIManager.instance.GetPanel(UIManager.PANELNAME.PANEL_TOP).GetComponent<UI_TopBar>().UpdateUserDetails();
    }

    void RefreshAvatars()
    {
        CleanAvatars();
        ShowAvatars();
    }

    void CleanAvatars()
    {
        // The marker may be a child of an item after Update parents it, so it is moved out first;
        // otherwise destroying the items would destroy it too.
        imageSelected.transform.parent = itemAvatar.transform.parent.parent;

        // Only clones get this tag in ShowAvatars; the template must not carry it or it would be
        // destroyed as well.
        GameObject[] avatarItems = GameObject.FindGameObjectsWithTag("AvatarItem");

        foreach(GameObject item in avatarItems)
        {
            Destroy(item);
        }
    }

    void ShowAvatars()
	{
		foreach(UserAvatar avatar in GameData.instance.avatars)
		{
			GameObject avatarItem = Instantiate(itemAvatar);
            // Local scale and position are reset after parenting so each clone starts like the
            // template inside the grid.
            avatarItem.transform.parent = itemAvatar.transform.parent;
            avatarItem.transform.localScale = Vector3.one;
            avatarItem.transform.localPosition = Vector3.zero;
            
            avatarItem.tag = "AvatarItem";

            avatarItem.GetComponent<Image>().sprite = Resources.Load<Sprite>("Avatars/" + avatar.id);

            // Owned avatars hide the overlay; unowned ones show the locked sprite and a price
            // formatted with N0, e.g. 12500 shows as "12,500" under an English culture.
            if(GAME.instance.user.avatarsOwned.Find(p => p.id == avatar.id) != null)
            {
                
                avatarItem.transform.Find("Image_Status").gameObject.SetActive(false);
                avatarItem.transform.Find("Image_Status/Text_Price").GetComponent<Text>().text = "";
            }
            else
            {
                
                avatarItem.transform.Find("Image_Status").gameObject.SetActive(true);
                avatarItem.transform.Find("Image_Status").GetComponent<Image>().sprite = imageAvatarLocked;
                avatarItem.transform.Find("Image_Status/Text_Price").GetComponent<Text>().text = avatar.avatarPrice.ToString("N0");
                
            }

            // The current avatar never shows the overlay, even when it is not in the owned list.
            if(avatar.id == GAME.instance.user.currentAvatarId)
            {
                avatarItem.transform.Find("Image_Status").gameObject.SetActive(false);
                avatarItem.transform.Find("Image_Status/Text_Price").GetComponent<Text>().text = "";
            }

            avatarItem.name = avatar.id.ToString();

            avatarItem.SetActive(true);
		}

        StartCoroutine("SelectAvatarObject");
    }

}
