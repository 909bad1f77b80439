/*
 * Writes the current stage number into the first Text, e.g. "― Stage 3 ―".
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionStageNumber : MonoBehaviour {

    // Use this for initialization
    void Start ()
    {
        this.gameObject.GetComponentInChildren<Text>().text = "― Stage " + StageSelect._StageNum + " ―";
    }
}
