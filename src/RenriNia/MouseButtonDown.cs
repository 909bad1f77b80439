using UnityEngine;

namespace RenriNia
{
    // マウスのボタン種別を表現する列挙型
    enum MouseButtonDown
    {
        MBD_LEFT     = 0, // 左ボタン
        MBD_RIGHT    = 1, // 右ボタン
        MBD_MIDDLE   = 2  // 中央ボタン
    }
}
