using UnityEngine;

public class UICreate : MonoBehaviour
{

    private GameObject _canvas;
    private GameObject _eventSystem;
    public GameObject _canvasPre;
    public GameObject _eventSystemPre;
    public void CreateUI()
    {
        // Both are placed unrotated; each call makes a new canvas and event system.
        _canvas = Instantiate(_canvasPre, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
        _eventSystem = Instantiate(_eventSystemPre, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
    }

}
