/*
 * Drives a cube character that rolls one block at a time over stage blocks, turns, rolls to
 * connection targets and rotates the whole stage at surface blocks. Awake binds the child trigger
 * checkers and centers the camera pivot on the blocks. Start then runs CharacterMove in an endless
 * loop, one step per call. Each step marks the block under checker y, may rotate the stage or roll
 * to a connection target, and finally picks a direction from what the checkers touch. The static
 * _isCharacterStop and _moveSpeed are shared by every instance and read every frame, so
 * CharacterStop and CharacterMoveSpeedChange take effect mid-move.
 */
using UnityEngine;
using System.Collections;

public class CharacterInfomation : MonoBehaviour {

    /// <summary>
    /// Length of one roll; each move loop counts up until it passes this value.
    /// </summary>
    const float _moveBlock = 1f;    //character move block
    public GameObject _characterPrefab;
    public GameObject _stageBlockConectionObject;
    public GameObject _colorSetObject;
    public GameObject _cameraCenter;
    /// <summary>
    /// Every object tagged StageBlock at Awake. Camera centering and stage rotation both work over
    /// this fixed set, and index 0 must exist.
    /// </summary>
    private GameObject[] _stageBlock;
    public int _nowColorNumber;
    
    /// <summary>
    /// One roll takes _moveSpeed*60 frames, so a smaller value means a faster roll: 1.2 gives 72
    /// frames, 0.8 gives 48 and 0.6 gives 36.
    /// </summary>
    public static float _moveSpeed = 1.2f;
    
    /// <summary>
    /// When false, the next turn request is skipped and the flag is re-armed, so two turns never
    /// run on consecutive steps. A forward roll or an Unknown step re-arms it.
    /// </summary>
    private bool _isTurnReset;
    /// <summary>
    /// Guards the stage rotation and the connection roll. Both clear it, and only a forward roll or
    /// an Unknown step arms it again.
    /// </summary>
    private bool _isConectReset;
    /// <summary>
    /// Every animation loop checks this and yields frame by frame while it is true. Start sets it
    /// true, so the character waits until CharacterStop is called.
    /// </summary>
    public static bool _isCharacterStop;
    /// <summary>
    /// Visible mesh child; it is rotated and lifted apart from the root during a roll, then snapped
    /// back onto the root when the roll ends.
    /// </summary>
    private GameObject _meshObject;
    /// <summary>
    /// Standard is restored after the connection check; Custom/Character is put on the mesh while
    /// that check runs.
    /// </summary>
    private Shader _standard;
    private Shader _custom;

    /// <summary>
    /// Handles to the seven checker children, filled by GetCharacterAreaInformation; each carries a
    /// GetStageBlock whose _contactStageBlock the movement code reads.
    /// </summary>
    public struct CharacterAreaInformation{
        public GameObject Z;
        public GameObject Y;
        public GameObject y;
        
        public GameObject yX;
        public GameObject yx;
        
        public GameObject yZ;
        public GameObject yz;
    }
    public CharacterAreaInformation _characterAreaInformation;

    /// <summary>
    /// Get PrefubInfomation
    /// </summary>
    private void GetCharacterAreaInformation()
    {
        // Each named child must exist with a Collider and a Rigidbody. As triggers with kinematic
        // bodies they report overlaps without pushing blocks or being pushed.
        _characterAreaInformation.Z = transform.FindChild("CharacterCheck_Z").gameObject;
        _characterAreaInformation.Z.GetComponent<Collider>().isTrigger = true;
        _characterAreaInformation.Z.GetComponent<Rigidbody>().isKinematic = true;

        _characterAreaInformation.Y = transform.FindChild("CharacterCheck_Y").gameObject;
        _characterAreaInformation.Y.GetComponent<Collider>().isTrigger = true;
        _characterAreaInformation.Y.GetComponent<Rigidbody>().isKinematic = true;

        _characterAreaInformation.y = transform.FindChild("CharacterCheck_y").gameObject;
        _characterAreaInformation.y.GetComponent<Collider>().isTrigger = true;
        _characterAreaInformation.y.GetComponent<Rigidbody>().isKinematic = true;

        _characterAreaInformation.yX = transform.FindChild("CharacterCheck_yX").gameObject;
        _characterAreaInformation.yX.GetComponent<Collider>().isTrigger = true;
        _characterAreaInformation.yX.GetComponent<Rigidbody>().isKinematic = true;

        _characterAreaInformation.yx = transform.FindChild("CharacterCheck_yx").gameObject;
        _characterAreaInformation.yx.GetComponent<Collider>().isTrigger = true;
        _characterAreaInformation.yx.GetComponent<Rigidbody>().isKinematic = true;

        _characterAreaInformation.yZ = transform.FindChild("CharacterCheck_yZ").gameObject;
        _characterAreaInformation.yZ.GetComponent<Collider>().isTrigger = true;
        _characterAreaInformation.yZ.GetComponent<Rigidbody>().isKinematic = true;

        _characterAreaInformation.yz = transform.FindChild("CharacterCheck_yz").gameObject;
        _characterAreaInformation.yz.GetComponent<Collider>().isTrigger = true;
        _characterAreaInformation.yz.GetComponent<Rigidbody>().isKinematic = true;
        
        _meshObject = transform.FindChild("Cube").gameObject;
    }

    /// <summary>
    /// Direction move checker
    /// </summary>
    private enum MoveDirection
    {
        Flont,
        Right,
        Left,
        Back,
        /// <summary>
        /// Returned when none of the checker tests in GetMoveDirection match.
        /// </summary>
        Unknown,
    }

    /// <summary>
    /// Where does character go?
    /// </summary>
    /// <returns>Character move direction</returns>
    private MoveDirection GetMoveDirection()
    {
        // Tests run in priority order. Flont needs yZ touching a block and Z touching none; only
        // after that are the side checkers consulted, and yZ is the last fallback.
        if (_characterAreaInformation.yZ.GetComponent<GetStageBlock>()._contactStageBlock != null && _characterAreaInformation.Z.GetComponent<GetStageBlock>()._contactStageBlock == null)
        {
            return MoveDirection.Flont;
        }
        else if(_characterAreaInformation.yX.GetComponent<GetStageBlock>()._contactStageBlock != null && _characterAreaInformation.yx.GetComponent<GetStageBlock>()._contactStageBlock != null)
        {
            // Integer Random.Range excludes 99, so it yields 0 to 98; 50 of those 99 values are
            // even, so Right wins slightly more often than Left.
            if(Random.Range(0, 99) % 2 == 0)
            {
                return MoveDirection.Right;
            }
            return MoveDirection.Left;
        }
        else if (_characterAreaInformation.yX.GetComponent<GetStageBlock>()._contactStageBlock != null)
        {
            return MoveDirection.Right;
        }
        else if (_characterAreaInformation.yx.GetComponent<GetStageBlock>()._contactStageBlock != null)
        {
            return MoveDirection.Left;
        }
        else if (_characterAreaInformation.yz.GetComponent<GetStageBlock>()._contactStageBlock != null)
        {
            return MoveDirection.Back;
        }
        else
        {
            return MoveDirection.Unknown;
        }
    }

    /// <summary>
    /// Camera Middle Object Set
    /// </summary>
    private void CameraCenterSet()
    {
        // Bounding box of all block positions, seeded from block 0, which needs at least one
        // StageBlock-tagged object.
        float[] max = {_stageBlock[0].transform.position.x,
                           _stageBlock[0].transform.position.y,
                           _stageBlock[0].transform.position.z};
        float[] min = {_stageBlock[0].transform.position.x,
                           _stageBlock[0].transform.position.y,
                           _stageBlock[0].transform.position.z};
        
        for (int i = 1; i < _stageBlock.Length; i++)
        {
            if(max[0] < _stageBlock[i].transform.position.x){
                max[0] = _stageBlock[i].transform.position.x;
            }

            if (min[0] > _stageBlock[i].transform.position.x)
            {
                min[0] = _stageBlock[i].transform.position.x;
            }

            if (max[1] < _stageBlock[i].transform.position.y)
            {
                max[1] = _stageBlock[i].transform.position.y;
            }

            if (min[1] > _stageBlock[i].transform.position.y)
            {
                min[1] = _stageBlock[i].transform.position.y;
            }

            if (max[2] < _stageBlock[i].transform.position.z)
            {
                max[2] = _stageBlock[i].transform.position.z;
            }

            if (min[2] > _stageBlock[i].transform.position.z)
            {
                min[2] = _stageBlock[i].transform.position.z;
            }
        }
        
        // Pivot goes to the box midpoint on each axis: blocks with x from -2 to 4 put the center x
        // at 1.
        _cameraCenter.transform.position = new Vector3((max[0] + min[0])/2, (max[1] + min[1])/2, (max[2] + min[2])/2);

    }
    
    /// <summary>
    /// Character Stop or Move
    /// </summary>
    public static void CharacterStop()
    {
        // Toggles rather than sets, so each call flips between running and paused.
        _isCharacterStop = !_isCharacterStop;
    }
    
    /// <summary>
    /// Character Move Speed Change
    /// </summary>
    public static void CharacterMoveSpeedChange()
    {
        // Cycles 1.2 to 0.8 to 0.6 and back to 1.2; any other value goes to 1.2.
        if(_moveSpeed == 1.2f)
        {
            _moveSpeed = 0.8f;
        }
        else if(_moveSpeed == 0.8f)
        {
            _moveSpeed = 0.6f;
        }
        else
        {
            _moveSpeed = 1.2f;
        }
    }

    void Awake()
    {
        GetCharacterAreaInformation();
        // CameraCenterSet reads _stageBlock, so the tag lookup must come first.
        _stageBlock = GameObject.FindGameObjectsWithTag("StageBlock");
        CameraCenterSet();
    }
    
    IEnumerator Start()
    {
        // Both flags start armed, so the first turn, stage rotation or connection roll can happen.
        _isTurnReset = true;
        _isConectReset = true;

        _standard = Shader.Find("Standard");
        _custom = Shader.Find("Custom/Character");

        _nowColorNumber = (int)ColorSet.ColorMaterialNumber.Color_White;
        // Starts paused: the first step marks its block, but no roll animates until CharacterStop
        // is called.
        _isCharacterStop = true;
        GetComponent<Collider>().enabled = true;
        
        while (true)
        {
            // Each step is awaited before the next one begins, so two steps never overlap.
            yield return StartCoroutine(CharacterMove());
        }
    }
    
    IEnumerator CharacterMove()
    {
        // Checker y's contact drives the marking, the stage rotation and the connection roll
        // below; it may be null.
        GetStageBlock charaInfo_y = _characterAreaInformation.y.GetComponent<GetStageBlock>();

        // With no contact, or a contact without StageBlockInfomation, the exception is caught and
        // ignored and the step goes on.
        try
        {
            charaInfo_y._contactStageBlock.GetComponent<StageBlockInfomation>().SetAlready();
            charaInfo_y._contactStageBlock.GetComponent<StageBlockInfomation>().BlockChangeColor();
        }
        catch
        {
            
        }
        
        if (charaInfo_y._contactStageBlock != null)
        {
            StageBlockInfomation charaInfo_y_GetBlockInfo = charaInfo_y._contactStageBlock.GetComponent<StageBlockInfomation>();

            //Conection cube move
            if (charaInfo_y_GetBlockInfo._isSurfaceBlock && _isConectReset)
            {
                // _changeSurface is the total stage rotation in degrees, applied in 90 equal
                // slices.
                Vector3 rotateAngle = charaInfo_y_GetBlockInfo._changeSurface;

                // Parenting to the block underfoot makes the character turn with the stage.
                transform.SetParent(charaInfo_y._contactStageBlock.transform);

                // Only block 0's starting rotation is stored and later given to every block, so
                // all blocks must share one rotation.
                Quaternion memory = _stageBlock[0].transform.rotation;

                // 90 frames of rotateAngle/90 each, so a 90-degree turn moves 1 degree per frame.
                // The pause check also sits inside the block loop, so a pause can stop part-way
                // through one frame's slice.
                for (int j = 0; j < 90; j++)
                {
                    while(_isCharacterStop){
                        yield return null;
                    }

                    for (int i = 0; i < _stageBlock.Length; i++)
                    {
                        while (_isCharacterStop){
                            yield return null;
                        }
                        
                        _stageBlock[i].transform.Rotate(rotateAngle / 90);
                    }
                    yield return null;
                }

                // Setting the stored rotation plus the full angle removes drift left by the 90
                // small rotations.
                for (int i = 0; i < _stageBlock.Length; i++)
                {
                    while (_isCharacterStop)
                    {
                        yield return null;
                    }
                    
                    _stageBlock[i].transform.rotation = memory;
                    _stageBlock[i].transform.Rotate(rotateAngle);
                }

                transform.SetParent(null);
                
                // Cleared so later steps on this block do not rotate the stage again.
                _isConectReset = false;

                // The connection data is reset and then set again, in that order, after the stage
                // has turned.
                _stageBlockConectionObject.GetComponent<StageBlockConection>().ReSet();
                _stageBlockConectionObject.GetComponent<StageBlockConection>().Set();
            }
        }

        if (charaInfo_y._contactStageBlock != null)
        {
            StageBlockInfomation charaInfo_y_GetBlockInfo = charaInfo_y._contactStageBlock.GetComponent<StageBlockInfomation>();

            // Custom shader on the mesh while the connection check runs; restored after the
            // switch.
            _meshObject.GetComponent<Renderer>().material.shader = _custom;

            // Only an armed connection block triggers a roll. moveType picks which near-checker
            // the character faces, and every case ends on the target's Y checker.
            if (charaInfo_y_GetBlockInfo._isConection && _isConectReset)
            {
                StageBlockInfomation charaInfo_y_targetInfo = charaInfo_y_GetBlockInfo._conectionBlockInfomation.target.GetComponent<StageBlockInfomation>();

                Vector3 moveEndPos;
                bool flg;
                float value;

                switch (charaInfo_y_GetBlockInfo._conectionBlockInfomation.moveType)
                {
                    case 'X':
                        // End point is read before moving, from the target block's Y checker.
                        moveEndPos = charaInfo_y_targetInfo._blockNearChecker.Y.transform.position;

                        //move ready
                        transform.LookAt(charaInfo_y_GetBlockInfo._blockNearChecker.XY.transform.position, transform.up);
                        flg = true;
                        // The mesh rises value/4/(_moveSpeed*60) each frame until it has tilted 45
                        // degrees about x, then sinks by the same step; at speed 1.2 that is about
                        // 0.0049 per frame.
                        value = Mathf.Sqrt(2f);
                        //move
                        for (float i = 0; i < _moveBlock; i += (1f / (_moveSpeed * 60f)))
                        {
                            //Character stop now
                            while (_isCharacterStop)
                            {
                                yield return null;
                            }

                            //3d move 
                            transform.Translate(0, 0, 1f / (_moveSpeed * 60f));
                            // Each frame the root advances 1/(speed*60) and the mesh turns
                            // 90/(speed*60) degrees, so one loop covers about 1 unit and 90
                            // degrees.
                            _meshObject.transform.Rotate((90f / (_moveSpeed * 60f)), 0, 0);

                            if (flg)
                            {
                                _meshObject.transform.position += new Vector3(0, value / 4f / (_moveSpeed * 60f), 0);
                                if (_meshObject.transform.localEulerAngles.x >= 45f)
                                {
                                    // flg flips only once per roll, marking the switch from rising
                                    // to sinking.
                                    flg = !flg;
                                }
                            }
                            else
                            {
                                _meshObject.transform.position -= new Vector3(0, value / 4f / (_moveSpeed * 60f), 0);
                            }
                            
                            yield return null;
                        }

                        // Snapping to the exact end and realigning the mesh to the root discards
                        // any rounding left by the stepped loop.
                        transform.position = moveEndPos;
                        _meshObject.transform.eulerAngles = transform.eulerAngles;
                        _meshObject.transform.position = transform.position;
                        
                        // No further connection roll or stage rotation happens until a forward
                        // roll or an Unknown step re-arms the flag.
                        _isConectReset = false;
                        break;

                    // Same roll as 'X', but facing the current block's YZ near-checker.
                    case 'Z':
                        moveEndPos = charaInfo_y_targetInfo._blockNearChecker.Y.transform.position;
                        
                        transform.LookAt(charaInfo_y_GetBlockInfo._blockNearChecker.YZ.transform.position, transform.up);
                        flg = true;
                        value = Mathf.Sqrt(2f);

                        for (float i = 0; i < _moveBlock; i += (1f / (_moveSpeed * 60f)))
                        {
                            while (_isCharacterStop)
                            {
                                yield return null;
                            }

                            //3d move 
                            transform.Translate(0, 0, 1f / (_moveSpeed * 60f));
                            _meshObject.transform.Rotate((90f / (_moveSpeed * 60f)), 0, 0);
                            
                            if (flg)
                            {
                                _meshObject.transform.position += new Vector3(0, value / 4f / (_moveSpeed * 60f), 0);
                                if (_meshObject.transform.localEulerAngles.x >= 45f)
                                {
                                    flg = !flg;
                                }
                            }
                            else
                            {
                                _meshObject.transform.position -= new Vector3(0, value / 4f / (_moveSpeed * 60f), 0);
                            }

                            yield return null;
                        }

                        transform.position = moveEndPos;
                        _meshObject.transform.eulerAngles = transform.eulerAngles;
                        _meshObject.transform.position = transform.position;

                        _isConectReset = false;
                        break;

                    // Same roll as 'X', but facing the xY near-checker.
                    case 'x':
                        moveEndPos = charaInfo_y_targetInfo._blockNearChecker.Y.transform.position;
                        
                        transform.LookAt(charaInfo_y_GetBlockInfo._blockNearChecker.xY.transform.position, transform.up);
                        flg = true;
                        value = Mathf.Sqrt(2f);

                        for (float i = 0; i < _moveBlock; i += (1f / (_moveSpeed * 60f)))
                        {
                            while (_isCharacterStop)
                            {
                                yield return null;
                            }

                            //3d move 
                            transform.Translate(0, 0, 1f / (_moveSpeed * 60f));
                            _meshObject.transform.Rotate((90f / (_moveSpeed * 60f)), 0, 0);

                            if (flg)
                            {
                                _meshObject.transform.position += new Vector3(0, value / 4f / (_moveSpeed * 60f), 0);
                                if (_meshObject.transform.localEulerAngles.x >= 45f)
                                {
                                    flg = !flg;
                                }
                            }
                            else
                            {
                                _meshObject.transform.position -= new Vector3(0, value / 4f / (_moveSpeed * 60f), 0);
                            }

                            yield return null;
                        }

                        transform.position = moveEndPos;
                        _meshObject.transform.eulerAngles = transform.eulerAngles;
                        _meshObject.transform.position = transform.position;

                        _isConectReset = false;
                        break;

                    // Same roll as 'X', but facing the Yz near-checker.
                    case 'z':
                        moveEndPos = charaInfo_y_targetInfo._blockNearChecker.Y.transform.position;
                        
                        transform.LookAt(charaInfo_y_GetBlockInfo._blockNearChecker.Yz.transform.position, transform.up);
                        flg = true;
                        value = Mathf.Sqrt(2f);

                        for (float i = 0; i < _moveBlock; i += (1f / (_moveSpeed * 60f)))
                        {
                            while (_isCharacterStop)
                            {
                                yield return null;
                            }

                            //3d move 
                            transform.Translate(0, 0, 1f / (_moveSpeed * 60f));
                            _meshObject.transform.Rotate((90f / (_moveSpeed * 60f)), 0, 0);

                            if (flg)
                            {
                                _meshObject.transform.position += new Vector3(0, value / 4f / (_moveSpeed * 60f), 0);
                                if (_meshObject.transform.localEulerAngles.x >= 45f)
                                {
                                    flg = !flg;
                                }
                            }
                            else
                            {
                                _meshObject.transform.position -= new Vector3(0, value / 4f / (_moveSpeed * 60f), 0);
                            }

                            yield return null;
                        }

                        transform.position = moveEndPos;
                        _meshObject.transform.eulerAngles = transform.eulerAngles;
                        _meshObject.transform.position = transform.position;

                        _isConectReset = false;
                        break;
                }
            }

            // Standard comes back whenever a contact existed, whether or not a connection roll
            // ran.
            _meshObject.GetComponent<Renderer>().material.shader = _standard;
        }

        // The direction is chosen after any rotation or connection roll, from the contacts the
        // checkers hold at this point.
        switch (GetMoveDirection())
        {
            case MoveDirection.Flont:
                //moveEndPos
                Vector3 moveEndPos = _characterAreaInformation.Z.transform.position;

                bool flg = true;
                float value = Mathf.Sqrt(2f);

                for (float i = 0; i < _moveBlock; i += (1f / (_moveSpeed * 60f)))
                {
                    //Character stop now
                    while (_isCharacterStop)
                    {
                        yield return null;
                    }

                    //3d move 
                    transform.Translate(0, 0, 1 / (_moveSpeed * 60));
                    // Unlike the connection rolls, the lift here moves the root, not the mesh; the
                    // mesh only rotates.
                    _meshObject.transform.Rotate((90 / (_moveSpeed * 60)), 0, 0);

                    if (flg)
                    {
                        transform.Translate(0, value / 4 / (_moveSpeed * 60), 0);
                        if (_meshObject.transform.localEulerAngles.x >= 45f)
                        {
                            flg = !flg;
                        }
                    }
                    else
                    {
                        transform.Translate(0, -(value / 4) / (_moveSpeed * 60), 0);
                    }
                    
                    yield return null;
                }

                // The snap also discards any net lift or overshoot left by the stepped loop.
                transform.position = moveEndPos;
                _meshObject.transform.eulerAngles = transform.eulerAngles;
                _meshObject.transform.position = transform.position;

                // A forward roll re-arms both turning and connection actions.
                _isTurnReset = true;
                _isConectReset = true;
                break;

            case MoveDirection.Right:
                // A turn uses up the step without moving. If the next step asks to turn again,
                // that turn is skipped and the flag re-armed.
                if (_isTurnReset)
                {
                    transform.Rotate(0, 90, 0);
                    _isTurnReset = false;
                }
                else
                {
                    _isTurnReset = true;
                }
                break;

            case MoveDirection.Left:
                if (_isTurnReset)
                {
                    // 270 degrees about y gives the same heading as a 90-degree turn the other
                    // way.
                    transform.Rotate(0, 270, 0);
                    _isTurnReset = false;
                }
                else
                {
                    _isTurnReset = true;
                }
                break;

            case MoveDirection.Back:
                if (_isTurnReset)
                {
                    // 180 degrees reverses the heading.
                    transform.Rotate(0, 180, 0);
                    _isTurnReset = false;
                }
                else
                {
                    _isTurnReset = true;
                }
                break;

            case MoveDirection.Unknown:
                // With no direction found, both flags are re-armed and the next step tries again.
                _isTurnReset = true;
                _isConectReset = true;
                break;
        }
        // Every step, including turns and Unknown, ends with one frame's wait, so Start's loop
        // never runs two steps in one frame.
        yield return null;
    }
}
