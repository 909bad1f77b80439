// Stand-in for the outside menu-template script ShowPanels: hides the panels it holds and keeps the
// pause button that StageListManager shows.
using UnityEngine;

public class ShowPanels : MonoBehaviour
{
    public GameObject[] panels;
    public GameObject toPauseButton;

    public void HideAllPanels()
    {
        foreach (GameObject panel in panels)
        {
            panel.SetActive(false);
        }
    }
}
