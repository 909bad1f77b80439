/*
 * Lazy single instance: GetInstance creates a GameObject carrying this component on first call and
 * returns the cached one afterwards; the constructor and Start only log.
 */
using UnityEngine;

public class MobileInput : MonoBehaviour {

    static MobileInput _instance;
	
    MobileInput()
    {
        Debug.Log("[MobileInput] Construct");
    }
	
    public static MobileInput GetInstance()
    {
        if(_instance == null)
        {
            GameObject obj = new GameObject("MobileInput");
            _instance = obj.AddComponent<MobileInput>();
        }
        return _instance;
    }
	
	// Use this for initialization
	void Start () {
        Debug.Log("[MobileInput]Start");
	}
}
