using UnityEngine;

public class SFXManager : MonoBehaviour
{
    public static SFXManager instance = null;

    private void Awake()
    {
        DontDestroyOnLoad(this.gameObject);

        if (FindObjectsOfType(typeof(SFXManager)).Length > 1)
        {
            Destroy(this.gameObject);
            return;
        }

        if (!instance)
        {
            instance = this;
        }
    }

    public void PlaySound(string soundName)
    {
        if (GAME.instance.user.isSoundEnabled)
        {
            GetComponent<AudioSource>().PlayOneShot(Resources.Load<AudioClip>("Sounds/" + soundName));
        }
    }
}
