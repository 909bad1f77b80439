using UnityEngine;
using UnityEngine.UI;

public class StageSelect : MonoBehaviour
{

    // Use this for initialization

    void Start()
    {
        StageButtonTextChange();
        // With _StageNum from 0 to 35, the scrollbar goes from 0 to 1; for example stage 7 gives
        // 0.2. The value is static, so the last chosen stage is remembered when the scene reloads.
        _scrollVar.value = _StageNum / 35.0f;
        GetComponent<LoadScript>().GetMemory();
    }

    //どのステージ数を選択しているか
    public static int _StageNum = 0;

    public GameObject[] _stageButton;//35要素持った配列
    public GameObject _fadePanel;
    public Scrollbar _scrollVar;

    private void StageButtonTextChange()
    {
        // Starts at 1: element 0 keeps its own label, and button i shows the number i.
        for (int i = 1; i < _stageButton.Length; i++)
        {
            _stageButton[i].GetComponentInChildren<Text>().text = i.ToString();
        }
    }

    public void StageButtonPush(int i)
    {
        // A button showing the lock sprite does nothing, so locked stages cannot start. _StageNum
        // changes only when the fade takes the scene change.
        if (_stageButton[i].GetComponent<Image>().sprite != GetComponent<selectCubeImage>()._cubeImage[(int)CubeImage._LockCube])
        {
            // Errors while fading or loading are only logged.
            try
            {
                _fadePanel.GetComponent<FadeScript>()._fadePanel.SetActive(true);
                if (_fadePanel.GetComponent<FadeScript>()._replaceSceneFlag)
                {
                    _StageNum = i;
                }
                _fadePanel.GetComponent<FadeScript>().fadeOutReplacescene("Stage" + i);
            }
            catch
            {
                Debug.Log("Stage開始エラー");
            }
        }
    }

    public enum CubeImage
    {
        /// <summary>
        /// The order must match the sprite order in selectCubeImage._cubeImage, because the values
        /// are used as indexes into it.
        /// </summary>
        _nonClearCube, _clearCube, _LockCube,_fiveCube//sprite画像の詳しい中身
    }
}
