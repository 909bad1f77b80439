/*
 * Fades a white UI Image in, holds it for a second, fades it out, then hides itself and shows
 * _fadeHome and _fadeNext. Alpha is lerped from _time, and Lerp clamps, so alpha holds once _time
 * passes 1. Each fade lasts 1/_fadeSpeed seconds.
 */
using UnityEngine;

public class FadeImageScript : MonoBehaviour {
    public GameObject _fadeHome;
    public GameObject _fadeNext;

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
        // At _fadeSpeed 2 and 60 fps, _time gains about 0.033 per frame, so a fade lasts about 30
        // frames.
        _time += Time.deltaTime * _fadeSpeed;
        if (_fadeInFlag)
        {
            GetComponent<UnityEngine.UI.Image>().color = new Color(1.0f, 1.0f, 1.0f, Mathf.Lerp(0.0f, 1.0f, _time));
        }
        else
        {
            GetComponent<UnityEngine.UI.Image>().color = new Color(1.0f, 1.0f, 1.0f, Mathf.Lerp(1.0f, 0.0f, _time));
        }

        if (_time >= 1f)
        {
            if (_fadeInFlag)
            {
                // Queued once; StartFadeOut resets _time a second later.
                if (!IsInvoking("StartFadeOut"))
                {
                    Invoke("StartFadeOut", 1f);
                }
            }
            else
            {
                // Disabling the object stops Update, so this branch runs once per fade-out.
                imageActiveFalse();
                _fadeHome.SetActive(true);
                _fadeNext.SetActive(true);
            }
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
    /// フェードアウト開始
    /// </summary>
    public void StartFadeOut()
    {
        _fadeInFlag = false;
        _time = 0;
    }

    private void imageActiveFalse()
    {
        this.gameObject.SetActive(false);
    }

    public void imageActiveTrue()
    {
        this.gameObject.SetActive(true);
    }
}
