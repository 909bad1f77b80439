// Stand-in for the outside menu-template script StartOptions: only the member StageListManager uses.
using UnityEngine;

public class StartOptions : MonoBehaviour
{
    public bool inMainMenu = true;
}
