/*
 * Fades a black UI panel in at scene start and out before a scene change. Update moves alpha only
 * while _fadeStartFlag is set and stops once _time reaches 1. fadeOutReplacescene is gated by
 * _replaceSceneFlag, which opens one second after Start and closes on first use; nothing here
 * reopens it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FadeScript : MonoBehaviour
{
    public bool _fadeStartFlag;
    public bool _fadeInFlag;
    private float _time;
    public bool _replaceSceneFlag;
    private string _stageName;
    public GameObject _fadePanel;

    [Range(1.0f, 2.0f)]
    public float _fadeSpeed;

    void Awake()
    {
        // Found while still active, since GameObject.Find skips inactive objects; panelActiveFalse
        // later hides it through this reference.
        _fadePanel = GameObject.Find("FadePanel");
    }

    void Start()
    {
        StartFadeIn();
        // Both run after a fixed second, not when the fade ends: at _fadeSpeed 2 the fade-in
        // already finished at 0.5 s.
        Invoke("panelActiveFalse", 1f);
        Invoke("setReplaceFlag", 1f);
        _time = 0;        
    }

    void Update ()
    {
        if (_fadeStartFlag)
        {
            _time += Time.deltaTime * _fadeSpeed;
            if (_fadeInFlag)
            {
                GetComponent<UnityEngine.UI.Image>().color = new Color(0.0f, 0.0f, 0.0f, Mathf.Lerp(1.0f, 0.0f, _time));
            }
            else
            {
                GetComponent<UnityEngine.UI.Image>().color = new Color(0.0f, 0.0f, 0.0f, Mathf.Lerp(0.0f, 1.0f, _time));
            }
        }

        // The frame that crosses 1 has already drawn the clamped end alpha, so stopping here
        // leaves the fade complete.
        if(_time >= 1.0f)
        {
            _fadeStartFlag = false;
        }
    }

    /// <summary>
    /// フェードイン開始
    /// </summary>
    public void StartFadeIn()
    {
        _fadeStartFlag = true;
        _fadeInFlag = true;
        _time = 0;
    }

    /// <summary>
    /// フェードアウト開始
    /// </summary>
    public void StartFadeOut()
    {
        _fadeStartFlag = true;
        _fadeInFlag = false;
        _time = 0;
    }

    /// <summary>
    /// フェードの点滅を開始
    /// </summary>
    public void startFlash()
    {
        // A fade in and a fade out, each 1/_fadeSpeed seconds long, whatever the frame rate.
        InvokeRepeating("StartFadeIn", 0f, 2f / _fadeSpeed);
        InvokeRepeating("StartFadeOut", 1f / _fadeSpeed, 2f / _fadeSpeed);
    }

    /// <summary>
    /// シーン切り替え
    /// </summary>
    public void ReplaceScene()
    {
        SceneManager.LoadScene(_stageName);
    }

    /// <summary>
    /// 引数：シーン移動先の文字
    /// フェード経由でシーン移動
    /// </summary>
    public void fadeOutReplacescene(string stageName)
    {
        // Calls made before the gate opens, or after it closes, do nothing.
        if (_replaceSceneFlag)
        {
            panelActiveTrue();
            _stageName = stageName;
            StartFadeOut();
            // The scene loads when the fade-out completes, 1/_fadeSpeed seconds from now.
            Invoke("ReplaceScene", 1f / _fadeSpeed);
            _replaceSceneFlag = false;
        }
    }

    /// <summary>
    /// fadePanelの表示消し
    /// </summary>
    private void panelActiveFalse()
    {
        _fadePanel.SetActive(false);
    }

    /// <summary>
    /// fadePanelの表示出し
    /// </summary>
    public void panelActiveTrue()
    {
        _fadePanel.SetActive(true);
    }

    private void setReplaceFlag()
    {
        _replaceSceneFlag = true;
    }
}
