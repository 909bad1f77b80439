/*
 * Marks a stage as cleared in PlayerPrefs and saves at once, using the same key SaveLoad reads.
 */
using UnityEngine;

public class SaveScript : MonoBehaviour {

    public void SetMemory(int stagenum)
    {
        PlayerPrefs.SetInt("ClearInfoStage" + stagenum, 1);
        PlayerPrefs.Save();
    }
}
