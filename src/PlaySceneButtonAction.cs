/*
 * Runs the play scene's buttons for stop/start, speed, options, menu, retry and camera. Each press
 * changes shared static state in CharacterInfomation or Time.timeScale, then redraws the matching
 * button sprite from that state. The options window pauses the game by saving the current stop
 * flag, forcing a stop and setting the time scale to zero. BackButton restores both, and the menu
 * and retry buttons call it before a fade-out to another scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlaySceneButtonAction : MonoBehaviour {

    public  GameObject[] _optionButtons; //ボタンのゲームオブジェクト

    public GameObject _stopButton;
    public GameObject _speedButton;

    public Sprite _move1;
    public Sprite _move1_5;
    public Sprite _move2;

    public Sprite _stopImage;
    public Sprite _startImage;

    bool soundFlg;
    bool stopFlg;

    public GameObject _fadepanel;

    /// <summary>
    /// Finds the panel by name and replaces any value set in the Inspector; Start needs this to
    /// have run first.
    /// </summary>
    void Awake()
    {
        //FadePanel用
        _fadepanel = GameObject.Find("FadePanel");
    }


    void Start()
    {
        SetStopImage();
        SetSpeedImage();

        _fadepanel.GetComponent<FadeScript>().StartFadeIn();
    }

    
    public void StopButton()
    {
        CharacterInfomation.CharacterStop();
        SetStopImage();
    }
    

    //押した時にオプションウィンドウを表示する
    public void OptionButton()
    {
        // Saves the stop state so BackButton can restore it; pressing this twice before BackButton
        // would save true.
        stopFlg = CharacterInfomation._isCharacterStop;
        CharacterInfomation._isCharacterStop = true;
        Time.timeScale = 0;

        for (int i = 0; i < _optionButtons.Length; i++)
        {
            _optionButtons[i].SetActive(true);
        }
    }

    //押した時にオプションウィンドウを表示しない
    public void BackButton()
    {
        CharacterInfomation._isCharacterStop = stopFlg;
        Time.timeScale = 1;

        for (int i = 0; i < _optionButtons.Length; i++)
        {
            _optionButtons[i].SetActive(false);
        }
    }

    //スピードチェンジボタン
    public void SpeedButton()
    {
        CharacterInfomation.CharacterMoveSpeedChange();
        SetSpeedImage();
    }

    //メインメニューへ戻る
    public void MenuButton(string s)
    {
        // Puts the time scale back to 1 and restores the stop state before the fade-out begins.
        BackButton();
        _fadepanel.GetComponent<FadeScript>()._fadePanel.SetActive(true);
        _fadepanel.GetComponent<FadeScript>().fadeOutReplacescene("StageChooseScene");
    }

    private void SetStopImage()
    {
        Image button = _stopButton.GetComponent<Image>();

        if (CharacterInfomation._isCharacterStop)
        {
            button.sprite = _startImage;
        }
        else
        {
            button.sprite = _stopImage;
        }
    }

    private void SetSpeedImage()
    {
        Image button = _speedButton.GetComponent<Image>();

        // Uses exact float comparison: 1.2 shows _move1, 0.8 shows _move1_5, and any other speed
        // shows _move2.
        if(CharacterInfomation._moveSpeed == 1.2f)
        {
            button.sprite = _move1;
        }else if(CharacterInfomation._moveSpeed == 0.8f)
        {
            button.sprite = _move1_5;
        }
        else
        {
            button.sprite = _move2;
        }
    }

    public void Retry()
    {
        BackButton();
        _fadepanel.GetComponent<FadeScript>()._fadePanel.SetActive(true);
        // For example, a stage number of 3 loads the scene named Stage3.
        _fadepanel.GetComponent<FadeScript>().fadeOutReplacescene("Stage"+StageSelect._StageNum);
    }

    public void CameraMove(bool b)
    {
        // Passes the pressed state straight to RenriNia.CameraController2 as a shared static flag.
        RenriNia.CameraController2._isButtonpush = b;
    }
}
