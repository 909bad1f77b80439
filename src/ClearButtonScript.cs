using UnityEngine;

/// <summary>
/// Clear-screen button image that fades in to white over 1/_fadeSpeed seconds and starts scene
/// changes.
/// </summary>
public class ClearButtonScript : MonoBehaviour {
    public GameObject _fadepanel;

    public bool _fadeInFlag;
    private float _time;
    [Range(1.0f, 2.0f)]
    public float _fadeSpeed;

    // Use this for initialization
    void Start ()
    {
        StartFadeIn();
        _time = 0;
    }

    // Update is called once per frame
    void Update ()
    {
        // The Lerp clamps, so alpha stays at 1 even after _time passes 1.
        _time += Time.deltaTime * _fadeSpeed;
        if (_fadeInFlag)
        {
            GetComponent<UnityEngine.UI.Image>().color = new Color(1.0f, 1.0f, 1.0f, Mathf.Lerp(0.0f, 1.0f, _time));
        }

        if(_time >= 1.0f)
        {
            _fadeInFlag = false;
        }
    }

    /// <summary>
    /// フェードイン開始
    /// </summary>
    public void StartFadeIn()
    {
        _fadeInFlag = true;
        _time = 0;
    }
    
    /// <summary>
    /// 次のステージへ
    /// </summary>
    public void nextStageButtonPush()
    {
        _fadepanel.GetComponent<FadeScript>()._fadePanel.SetActive(true);
        // Scene names must follow "Stage"+number; the counter goes up only when the fade takes the
        // call.
        if (_fadepanel.GetComponent<FadeScript>()._replaceSceneFlag)
        {
            StageSelect._StageNum += 1;
        }
        _fadepanel.GetComponent<FadeScript>().fadeOutReplacescene("Stage" + StageSelect._StageNum);
    }

    /// <summary>
    /// ステージ選択画面に戻る
    /// </summary>
    public void homeButtonPush()
    {
        _fadepanel.GetComponent<FadeScript>()._fadePanel.SetActive(true);
        _fadepanel.GetComponent<FadeScript>().fadeOutReplacescene("StageChooseScene");
    }
}
