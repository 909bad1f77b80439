using UnityEngine;

public class ColorSet : MonoBehaviour {
    public Material[] _colorMaterials;
    
    public enum ColorMaterialNumber
    {
        Color_Red,
        Color_Orange,
        Color_Blue,
        Color_Purple,
        Color_Black,
        Color_Green,
        Color_Sky,
        Color_Pink,
        Color_Yellow,
        Color_White
    }

    /// <summary>
    /// The int Range excludes its upper bound, so Color_White is never returned.
    /// </summary>
    public int RandomColorSet()
    {
        return Random.Range(0, (int)ColorMaterialNumber.Color_White);
    }
}
