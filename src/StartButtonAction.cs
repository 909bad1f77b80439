/*
 * Starts the FadeScript flash on Start and, three seconds later, calls its panelActiveTrue.
 */
using UnityEngine;

public class StartButtonAction : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        GetComponent<FadeScript>().startFlash();
        Invoke("panelActive", 3);
    }
    void panelActive()
    {
        GetComponent<FadeScript>().panelActiveTrue();
    }
}
