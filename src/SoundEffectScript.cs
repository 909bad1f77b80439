/*
 * Plays short sound effects from four AudioSources on the same object, chosen by a number passed
 * from UI events. The shared SoundInfo setting is read again on every call, so turning sound off
 * elsewhere takes effect at the next press; a missing key counts as on.
 */
using UnityEngine;

public class SoundEffectScript : MonoBehaviour {

    private AudioSource _buttonSE;
    private AudioSource _optionSE;
    private AudioSource _clearSE;
    private AudioSource _startSE;

    private int _isSound;

    private int _sum;

    void Awake()
    {
        // Needs at least four AudioSources in this order: button, option, clear, start.
        AudioSource[] SEs = this.gameObject.GetComponents<AudioSource>();
        _buttonSE = SEs[0];
        _optionSE = SEs[1];
        _clearSE = SEs[2];
        _startSE = SEs[3];

    }

    void Start () {
        LoadSoundInfo();
    }
	
	public void SoundEffectButton(int SEnum)
    {
        LoadSoundInfo();
        if (_isSound == 1)
        {
            switch (SEnum)
            {
                case 0:
                    PlaySound(_buttonSE);
                    break;
                case 1:
                    PlaySound(_optionSE);
                    break;
                case 2:
                    // The clear and start sounds share _sum, so only the first of them to play
                    // ever plays on this instance.
                    if (_sum == 0)
                    {
                        PlaySound(_clearSE);
                        _sum += 1;
                    }
                    break;
                case 3:
                    if (_sum == 0)
                    {
                        PlaySound(_startSE);
                        _sum += 1;
                    }
                    break;
            }
        }
    }

    void PlaySound(AudioSource SE)
    {
        SE.PlayOneShot(SE.clip);
    }

    private void LoadSoundInfo()
    {
        _isSound = PlayerPrefs.GetInt("SoundInfo", 1);
    }

}
