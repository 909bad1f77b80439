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
        _canvas = Instantiate(_canvasPre, Vector3.zero, Quaternion.identity) as GameObject;
        _eventSystem = Instantiate(_eventSystemPre, Vector3.zero, Quaternion.identity) as GameObject;
    }

}
