using UnityEngine;

/// <summary>
/// Keeps the last stage block or wall this trigger overlaps.
/// </summary>
public class GetStageBlock : MonoBehaviour
{
    public GameObject _contactStageBlock;

    void Start()
    {
        _contactStageBlock = null;
        gameObject.layer = LayerMask.NameToLayer("Checker");
    }

    void OnTriggerStay(Collider target)
    {
        if (target.gameObject.tag == "StageBlock" || target.gameObject.tag == "IsWall")
        {
            _contactStageBlock = target.gameObject;
        }
    }

    /// <summary>
    /// Clears on any exit, even of an unrelated collider, while still inside another block.
    /// </summary>
    void OnTriggerExit(Collider target)
    {
        _contactStageBlock = null;
    }
}
