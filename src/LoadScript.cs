/*
 * Reads each stage's clear flag from the PlayerPrefs key "ClearInfoStage"+i and sets that stage
 * button's cube texture, unlocking stages in blocks of five. _MaxEveryFiveStage ends as the
 * five-bound of the highest cleared stage.
 */
using UnityEngine;

public class LoadScript : MonoBehaviour {
    public static int _stageSum;
    private int _MaxEveryFiveStage;
    private int _isClear;

    void Awake()
    {
        // The stage count is one less than the button array: 11 buttons give stages 1 to 10.
        _stageSum = GetComponent<StageSelect>()._stageButton.Length-1;
        print(_stageSum + " _stagesum");
    }

    /// <summary>
    /// セーブ情報読み込み
    /// </summary>
    public void GetMemory()
    {
        for (int i = 1; i <= _stageSum; i++)
        {
            _isClear = PlayerPrefs.GetInt("ClearInfoStage" + i, 0);
            CheckClear(i, _isClear);
        }

        // Stages from the cleared five-block bound +5 on get the lock sprite.
        for(int i = _MaxEveryFiveStage+5; i <= _stageSum;i++)
        {
            GetComponent<selectCubeImage>().ChangeTexture(i, (int)StageSelect.CubeImage._LockCube);
        }

        // _MaxEveryFiveStage is a multiple of five, so only stage bound+5 matches here and gets
        // texture 1.
        for(int i = _MaxEveryFiveStage + 1; i <= _MaxEveryFiveStage + 5; i++)
        {
            if(i % 5 == 0)
            {
                GetComponent<selectCubeImage>().ChangeTexture(i, 1);
            }
        }
    }

    /// <summary>
    /// 対象のステージのボタンに対し処理
    /// </summary>
    /// <param name="index"></param>
    /// <param name="clearInfo"></param>
    private void CheckClear(int index,int clearInfo)
    {
        switch (clearInfo)
        {
            case 0:
                GetComponent<selectCubeImage>().ChangeTexture(index, (int)StageSelect.CubeImage._nonClearCube);
                break;
            case 1:
                // Rounds down to a multiple of five: index 7 gives 5, and index 10 gives 10.
                _MaxEveryFiveStage = index - index%5;
                GetComponent<selectCubeImage>().ChangeTexture(index, 3);
                break;
        }
    }
}
