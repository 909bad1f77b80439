/*
 * Reads each stage's clear flag from PlayerPrefs and sets the stage-select cube textures. A stage
 * can show as uncleared or cleared, and stages past the five-stage block that holds the highest
 * cleared stage show as locked. SetMemory writes the flag that GetMemory reads.
 */
using UnityEngine;


public class SaveLoad : MonoBehaviour
{
    public const int stageSum = 25;  //ステージの数  
    public static string[] _saveMemoryArray = new string[stageSum]; //セーブデータ格納用

    private int _MaxEveryFiveStage;
    private int _isClear;

    public void GetMemory()
    {
        for (int i = 0; i < _saveMemoryArray.Length; i++)//SaveLoadデータ取得部
        {
            //int型で読み出すとき
            _isClear = PlayerPrefs.GetInt("ClearInfoStage" + i, 0);
            Debug.Log("ClearInfoStage" + i + " = " + _isClear);

            checkClear(i, _isClear);
        }

        //カギ画像いれるぜ
        for (int i = _MaxEveryFiveStage + 5; i < _saveMemoryArray.Length; i++)
        {
            this.GetComponent<selectCubeImage>().ChangeTexture(i, (int)StageSelect.CubeImage._LockCube);
        }

        for (int i = _MaxEveryFiveStage; i < _MaxEveryFiveStage + 5; i++)
        {
            // Only the last stage of the current block gets texture 1, stage 9 in that example,
            // and this replaces the texture checkClear set.
            if (i % 5 == 4)
            {
                this.GetComponent<selectCubeImage>().ChangeTexture(i, 1);
            }
        }
    }

    public void SetMemory(int stagenum)
    {
        PlayerPrefs.SetInt("ClearInfoStage" + stagenum, 1);
        PlayerPrefs.Save();
    }



    private void checkClear(int index, int clearInfo)
    {
        switch (clearInfo)
        {
            case 0:
                this.GetComponent<selectCubeImage>().ChangeTexture(index, (int)StageSelect.CubeImage._nonClearCube);
                break;
            case 1:
                // Indices rise through the loop, so the last cleared stage found sets the block
                // start.
                _MaxEveryFiveStage = index - index % 5;
                this.GetComponent<selectCubeImage>().ChangeTexture(index, 3);
                break;
        }
    }
}
