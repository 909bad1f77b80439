/*
 * Holds the block colours for the play scene, built from 0–255 RGB values that are converted to
 * Unity's 0–1 range; the three-argument constructor leaves alpha at 1.
 */
using UnityEngine;

namespace PlaySceneDataBase
{ 
    public static class ConstValue
    {
        //定数（ブロックの色）
        public static Color STANDARD_BLOCK_COLOR = new Color(FloatToColor(109), FloatToColor(211), FloatToColor(213)); //青
        public static Color ALREADY_BLOCK_COLOR = new Color(FloatToColor(230), FloatToColor(173), FloatToColor(83));  //黄
        public static Color WALL_BLOCK_COLOR = new Color(FloatToColor(154), FloatToColor(154), FloatToColor(154));    //灰
        public static Color GOAL_BLOCK_COLOR = new Color(FloatToColor(224), FloatToColor(56), FloatToColor(56));      //赤


        //色の値をUnity用に変える変える
        static float FloatToColor(float f)
        {
            // For example, 109 becomes 109/255, about 0.427.
            return f / 255;
        }
    }
}
