/*
 * Sets stage button index's sprite to _cubeImage[colorNum], reaching the buttons through the
 * StageSelect on this GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class selectCubeImage: MonoBehaviour {

    public Sprite[] _cubeImage;
	
	public void ChangeTexture(int index,int colorNum)
    {
        GetComponent<StageSelect>()._stageButton[index].GetComponent<Image>().sprite = _cubeImage[colorNum];
    }
}
