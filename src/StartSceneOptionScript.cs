/*
 * Opens and closes an option menu. OptionButton stops the character and time and shows the option
 * buttons, BackButton restores both and hides the buttons, and MenuButton closes the menu before
 * loading the named level.
 */
using UnityEngine;

public class StartSceneOptionScript : MonoBehaviour {
    public GameObject[] _optionButtons;
    private bool stopFlg;
    public void OptionButton()
    {
        // The previous stop state is saved so BackButton can put it back, while time is always
        // reset to 1.
        stopFlg = CharacterInfomation._isCharacterStop;
        CharacterInfomation._isCharacterStop = true;//キャラクターを止める
        Time.timeScale = 0f;//ゲームの時の経過をとめる
        for (int i = 0; i < _optionButtons.Length; i++)
        {
            _optionButtons[i].SetActive(true);
        }//自分以下の子供を表示
    }

    public void BackButton()
    {
        CharacterInfomation._isCharacterStop = stopFlg;//キャラクターの停止状態を戻す
        Time.timeScale = 1f;//ゲームの時の経過を再開する
        for (int i = 0; i < _optionButtons.Length; i++)
        {
            _optionButtons[i].SetActive(false);
        }//自分以下の子供を非表示
    }

    public void MenuButton(string s)//メニューに帰って行く
    {
        BackButton();
        Application.LoadLevel(s);//シーンを遷移させる
    }
}
