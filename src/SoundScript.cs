/*
 * Plays or stops the current scene's background music and toggles it from a sound button. The
 * on/off choice is kept in the PlayerPrefs key SoundInfo, which SoundEffectScript also reads; 1
 * means on and is the default. Awake loads it, and Start sets the button sprite and starts or
 * stops the track picked by _nowSceneType. Each button press writes the opposite value, reloads it
 * and repeats both steps.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundScript : MonoBehaviour {

    private AudioSource _startSceneBGM;
    private AudioSource _stageChooseSceneBGM;
    private AudioSource _playSceneBGM;

    /// <summary>
    /// Picks which of the three AudioSources SoundONOFF uses; any value outside 0–2 leaves the
    /// music untouched.
    /// </summary>
    public int _nowSceneType;

    //0=StartScene
    //1=StageChooseScene
    //2=PlayScene

    private int _isSound;

    public Sprite _soundOnImage;
    public Sprite _soundOffImage;
    public GameObject _soudButton;


    void Awake()
    {
        // Expects at least three AudioSources, in start, stage-choose and play-scene order.
        AudioSource[] BGMs= this.GetComponents<AudioSource>();
        _startSceneBGM = BGMs[0];
        _stageChooseSceneBGM = BGMs[1];
        _playSceneBGM = BGMs[2];

        //ボリューム情報をロード
        LoadSoundInfo();
    }

    void Start()
    {
        //ボタンを現在の状態にあったものにする
        ChangeImage();

        //BGMを再生
        SoundONOFF();
    }

    public void SoundButton()
    {
        // Reloading after saving keeps _isSound equal to the stored value; a stored value other
        // than 0 or 1 makes the button do nothing.
        switch(_isSound)
        {
            case 0:
                SaveSoundInfo(1);
                LoadSoundInfo();
                ChangeImage();
                //SoundのON/OFF
                SoundONOFF();
                break;
            case 1:
                SaveSoundInfo(0);
                LoadSoundInfo();
                ChangeImage();
                //SoundのON/OFF
                SoundONOFF();
                break;
        }
        
    }

    //全てのシーンでオーディオリソースを置かないと無理
    private void ChangeImage()
    {
        Image Button = _soudButton.GetComponent<Image>();
        switch(_isSound)
        {
            case 0:
                Button.sprite = _soundOffImage;
                break;
            case 1:
                Button.sprite = _soundOnImage;
                break;
        }
    }

    private void SoundONOFF()
    {
        if (_isSound == 1)
        {
            switch (_nowSceneType)
            {
                case 0:
                    PlaySound(_startSceneBGM);
                    break;
                case 1:
                    PlaySound(_stageChooseSceneBGM);
                    break;
                case 2:
                    PlaySound(_playSceneBGM);
                    break;
            }

        }else if(_isSound == 0)
        {
            switch (_nowSceneType)
            {
                case 0:
                    StopSound(_startSceneBGM);
                    break;
                case 1:
                    StopSound(_stageChooseSceneBGM);
                    break;
                case 2:
                    StopSound(_playSceneBGM);
                    break;
            }
        }
    }

    void PlaySound(AudioSource BGM)
    {
        BGM.Play();
    }

    void StopSound(AudioSource BGM)
    {
        BGM.Stop();
    }

    private void LoadSoundInfo()
    {
        _isSound = PlayerPrefs.GetInt("SoundInfo",1);
    }

    private void SaveSoundInfo(int SoundInfo)
    {
        // Sets the value; the LoadSoundInfo call that follows reads it straight back.
        PlayerPrefs.SetInt("SoundInfo",SoundInfo);
    }

}
