/*
 * Loads a scene by name after leaving main-menu mode. It clears StartOptions.inMainMenu, hides
 * every panel through ShowPanels and shows the pause button again. Both components are fetched in
 * Awake from this GameObject, so they must be on it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StageListManager : MonoBehaviour
{

    private StartOptions startOptions;
    private ShowPanels showPanels;

    // Use this for initialization
    void Awake()
    {
        startOptions = GetComponent<StartOptions>();
        showPanels = GetComponent<ShowPanels>();
    }

    /// <summary>
    /// シーンの遷移を行うメソッド
    /// </summary>
    /// <param name="sceneName">シーンの名前。文字列で指定する</param>
    public void ReplaseScene(string sceneName)
    {
        //ポーズ中が出来ないように設定
        startOptions.inMainMenu = false;
        //全てのパネルを非表示
        showPanels.HideAllPanels();
        //ポーズボタンは表示
        showPanels.toPauseButton.SetActive(true);
        //シーン遷移
        SceneManager.LoadScene(sceneName);
    }
}
