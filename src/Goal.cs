/*
 * Spins 2 degrees per frame about y. A Character-tagged trigger plays sound effect 2, shows the
 * clear panel, saves the stage number and toggles the character's pause state.
 */
using UnityEngine;

public class Goal : MonoBehaviour
{
    private GameObject _clearPanel;
    public GameObject _SEobj;

    void Awake()
    {
        _clearPanel = GameObject.Find("ClearPanel");
        _SEobj = GameObject.Find("SEObject");
    }

    void Update()
    {
        transform.Rotate(0, 2, 0);
    }

    /// <summary>
    /// ゴールに触れたらクリア処理
    /// </summary>
    /// <param name="target"></param>
    void OnTriggerEnter(Collider target)
    {
        if (target.gameObject.tag == "Character")
        {
            _SEobj.GetComponent<SoundEffectScript>().SoundEffectButton(2);
            _clearPanel.GetComponent<ClearPanelScript>().ClearPanelActive();
            GetComponent<SaveScript>().SetMemory(StageSelect._StageNum);
            CharacterInfomation.CharacterStop();
        }
    }
}
