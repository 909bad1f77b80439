/*
 * Hides the clear panel and its image at start. ClearPanelActive shows them and hides the stop,
 * speed and option2 buttons.
 */
using UnityEngine;

public class ClearPanelScript : MonoBehaviour {
    public GameObject _clearImage;
    public GameObject _stopButton;
    public GameObject _speedButton;
    public GameObject _option2Button;

    // Use this for initialization
    void Start ()
    {
        this.gameObject.SetActive(false);
        _clearImage.SetActive(false);
    }
	
	/// <summary>
    /// ClearImageを表示
    /// </summary>
	public void ClearPanelActive()
    {
        this.gameObject.SetActive(true);
        _stopButton.SetActive(false);
        _speedButton.SetActive(false);
        _option2Button.SetActive(false);
        _clearImage.SetActive(true);
    }
}
