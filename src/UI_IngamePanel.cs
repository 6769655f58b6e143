using UnityEngine;
using UnityEngine.UI;

public class UI_IngamePanel : MonoBehaviour
{

    public GameObject pausePanel;
    public Image imageNOS;
    

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
