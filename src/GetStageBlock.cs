/*
 * Trigger sensor that keeps the last StageBlock- or IsWall-tagged object it stays inside in
 * _contactStageBlock, for the movement code to read; it puts itself on the Checker layer.
 */
using UnityEngine;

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
    /// Clears only when the kept block itself is left.
    /// </summary>
    void OnTriggerExit(Collider target)
    {
        if (target.gameObject == _contactStageBlock)
        {
            _contactStageBlock = null;
        }
    }
}
