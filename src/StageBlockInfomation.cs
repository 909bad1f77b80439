/*
 * Sets up a stage block and keeps its colour in step with its flags. Awake tags wall blocks,
 * caches the Rigidbodies it finds, and looks up eight vertex children and twenty-six checker
 * children by name, making each checker a kinematic trigger. Start resets the grab state and may
 * spawn a surface prefab. When _isCheckCollider is false it turns off child SphereColliders, and
 * it prepares a MaterialPropertyBlock. Shortly after Start, the block decides from checker Y
 * whether it is operable and recolours itself. Other scripts call SetAlready, CheckerActive,
 * BlockChangeColor and UpdateEmmissionColor, and poll IsSleeping.
 */
using UnityEngine;

public class StageBlockInfomation : MonoBehaviour
{

    /// <summary>
    /// Holds the twenty-six child objects named "BlockNearChecker_" plus the field name.
    /// GetMyChecker fills it and CheckerActive switches every one of them on or off.
    /// </summary>
    public struct BlockNearChecker
    {
        public GameObject XYZ;
        public GameObject YZ;
        public GameObject xYZ;
        public GameObject XY;
        public GameObject Y;
        public GameObject xY;
        public GameObject XYz;
        public GameObject Yz;
        public GameObject xYz;
        public GameObject XZ;
        public GameObject Z;
        public GameObject xZ;
        public GameObject X;
        public GameObject x;
        public GameObject Xz;
        public GameObject z;
        public GameObject xz;
        public GameObject XyZ;
        public GameObject yZ;
        public GameObject xyZ;
        public GameObject Xy;
        public GameObject y;
        public GameObject xy;
        public GameObject Xyz;
        public GameObject yz;
        public GameObject xyz;
    }
    /// <summary>
    /// Holds the eight child objects named "BlockVertex_" plus the field name. GetMyChecker only
    /// looks them up and changes nothing on them.
    /// </summary>
    public struct BlockVertex
    {
        public GameObject XYZ;
        public GameObject XYz;
        public GameObject XyZ;
        public GameObject Xyz;
        public GameObject xYZ;
        public GameObject xYz;
        public GameObject xyZ;
        public GameObject xyz;
    }

    /// <summary>
    /// Start resets it to a null target and a space for moveType, and nothing else in this class
    /// reads or writes it.
    /// </summary>
    public struct ConectionBlockInfomation
    {
        public GameObject target;
        public char moveType;
    }

    public GameObject _colorPrefab;
    public GameObject _surfacePrefab;
    
    public Vector3 _changeSurface = Vector3.zero;//移動するときにかかる

    public bool _isWallBlock = false;//壁ブロックかどうか
    public bool _isGoalBlock = false;//ゴールブロックかどうか
    public bool _isPointBlock = false;//オプションブロックかどうか
    public bool _isSurfaceBlock = false;//サーフェイスを投げるブロック

    //色変えのフラグ
    private bool _isAlready = false;//踏んだかどうか
    private bool _isSurfaceOn = false;//範囲攻撃中かどうか

    //ステージ自由時の情報
    public bool _isConection = false;//何か掴んでいるかどうか
    public bool _isConectionBlock = false;//操作できるブロックかどうか
    public bool _isCheckCollider = false;//ステージ情報4

    /// <summary>
    /// The Rigidbodies found in Awake on this object and its active children. They can include the
    /// checkers' Rigidbodies when those children are active, and IsSleeping reads them.
    /// </summary>
    private Rigidbody[] rigidbodies;

    public BlockVertex _blockVertex;
    public BlockNearChecker _blockNearChecker;
    public ConectionBlockInfomation _conectionBlockInfomation;

    //マテリアルプロパティブロック
    private MeshRenderer meshRenderer;
    /// <summary>
    /// Created in Start and shared by both colour setters, so the _Color and _EmissionColor values
    /// stored in it are applied together each time. Calling either setter before Start has run
    /// throws, because this is still null.
    /// </summary>
    private MaterialPropertyBlock materialPropertyBlock;
    /// <summary>
    /// Shader property IDs, looked up once in Start so that each colour change avoids a string
    /// lookup.
    /// </summary>
    private int colorId;
    private int emissionColorId;

    /// <summary>
    /// Only raises the flag, which is never cleared in this class. The block keeps its current
    /// colour until BlockChangeColor is called again.
    /// </summary>
    public void SetAlready()
    {
        if (!_isAlready)
        {
            _isAlready = true;
        }
    }

    /// <summary>
    /// Runs from Awake. Every named child must exist and carry a Collider and a Rigidbody, or this
    /// throws and the remaining lookups are skipped. Each checker is made a trigger so it reports
    /// overlaps without colliding. It is also made kinematic so physics does not move it away from
    /// the block.
    /// </summary>
    private void GetMyChecker()
    {
        _blockVertex.XYZ = transform.FindChild("BlockVertex_XYZ").gameObject;
        _blockVertex.XYz = transform.FindChild("BlockVertex_XYz").gameObject;
        _blockVertex.XyZ = transform.FindChild("BlockVertex_XyZ").gameObject;
        _blockVertex.Xyz = transform.FindChild("BlockVertex_Xyz").gameObject;
        _blockVertex.xYZ = transform.FindChild("BlockVertex_xYZ").gameObject;
        _blockVertex.xYz = transform.FindChild("BlockVertex_xYz").gameObject;
        _blockVertex.xyZ = transform.FindChild("BlockVertex_xyZ").gameObject;
        _blockVertex.xyz = transform.FindChild("BlockVertex_xyz").gameObject;

        _blockNearChecker.XYZ = transform.FindChild("BlockNearChecker_XYZ").gameObject;
        _blockNearChecker.YZ = transform.FindChild("BlockNearChecker_YZ").gameObject;
        _blockNearChecker.xYZ = transform.FindChild("BlockNearChecker_xYZ").gameObject;
        _blockNearChecker.XYZ.GetComponent<Collider>().isTrigger = true;
        _blockNearChecker.YZ.GetComponent<Collider>().isTrigger = true;
        _blockNearChecker.xYZ.GetComponent<Collider>().isTrigger = true;
        _blockNearChecker.XYZ.GetComponent<Rigidbody>().isKinematic = true;
        
        _blockNearChecker.YZ.GetComponent<Rigidbody>().isKinematic = true;
        _blockNearChecker.xYZ.GetComponent<Rigidbody>().isKinematic = true;
        _blockNearChecker.XY = transform.FindChild("BlockNearChecker_XY").gameObject;
        _blockNearChecker.Y = transform.FindChild("BlockNearChecker_Y").gameObject;
        
        _blockNearChecker.xY = transform.FindChild("BlockNearChecker_xY").gameObject;
        _blockNearChecker.XY.GetComponent<Collider>().isTrigger = true;
        _blockNearChecker.Y.GetComponent<Collider>().isTrigger = true;
        _blockNearChecker.xY.GetComponent<Collider>().isTrigger = true;
        _blockNearChecker.XY.GetComponent<Rigidbody>().isKinematic = true;
        _blockNearChecker.Y.GetComponent<Rigidbody>().isKinematic = true;
        _blockNearChecker.xY.GetComponent<Rigidbody>().isKinematic = true;
        _blockNearChecker.XYz = transform.FindChild("BlockNearChecker_XYz").gameObject;
        _blockNearChecker.Yz = transform.FindChild("BlockNearChecker_Yz").gameObject;
        
        _blockNearChecker.xYz = transform.FindChild("BlockNearChecker_xYz").gameObject;
        _blockNearChecker.XYz.GetComponent<Collider>().isTrigger = true;
        _blockNearChecker.Yz.GetComponent<Collider>().isTrigger = true;
        _blockNearChecker.xYz.GetComponent<Collider>().isTrigger = true;
        _blockNearChecker.XYz.GetComponent<Rigidbody>().isKinematic = true;
        _blockNearChecker.Yz.GetComponent<Rigidbody>().isKinematic = true;
        _blockNearChecker.xYz.GetComponent<Rigidbody>().isKinematic = true;
        _blockNearChecker.XZ = transform.FindChild("BlockNearChecker_XZ").gameObject;
        _blockNearChecker.Z = transform.FindChild("BlockNearChecker_Z").gameObject;
        
        _blockNearChecker.xZ = transform.FindChild("BlockNearChecker_xZ").gameObject;
        _blockNearChecker.XZ.GetComponent<Collider>().isTrigger = true;
        _blockNearChecker.Z.GetComponent<Collider>().isTrigger = true;
        _blockNearChecker.xZ.GetComponent<Collider>().isTrigger = true;
        _blockNearChecker.XZ.GetComponent<Rigidbody>().isKinematic = true;
        _blockNearChecker.Z.GetComponent<Rigidbody>().isKinematic = true;
        _blockNearChecker.xZ.GetComponent<Rigidbody>().isKinematic = true;
        _blockNearChecker.X = transform.FindChild("BlockNearChecker_X").gameObject;
        
        _blockNearChecker.x = transform.FindChild("BlockNearChecker_x").gameObject;
        _blockNearChecker.X.GetComponent<Collider>().isTrigger = true;
        _blockNearChecker.x.GetComponent<Collider>().isTrigger = true;
        _blockNearChecker.X.GetComponent<Rigidbody>().isKinematic = true;
        _blockNearChecker.x.GetComponent<Rigidbody>().isKinematic = true;
        _blockNearChecker.Xz = transform.FindChild("BlockNearChecker_Xz").gameObject;
        
        _blockNearChecker.z = transform.FindChild("BlockNearChecker_z").gameObject;
        
        _blockNearChecker.xz = transform.FindChild("BlockNearChecker_xz").gameObject;
        _blockNearChecker.Xz.GetComponent<Collider>().isTrigger = true;
        _blockNearChecker.z.GetComponent<Collider>().isTrigger = true;
        _blockNearChecker.xz.GetComponent<Collider>().isTrigger = true;
        _blockNearChecker.Xz.GetComponent<Rigidbody>().isKinematic = true;
        _blockNearChecker.z.GetComponent<Rigidbody>().isKinematic = true;
        _blockNearChecker.xz.GetComponent<Rigidbody>().isKinematic = true;
        _blockNearChecker.XyZ = transform.FindChild("BlockNearChecker_XyZ").gameObject;
        _blockNearChecker.yZ = transform.FindChild("BlockNearChecker_yZ").gameObject;
        
        _blockNearChecker.xyZ = transform.FindChild("BlockNearChecker_xyZ").gameObject;
        _blockNearChecker.XyZ.GetComponent<Collider>().isTrigger = true;
        _blockNearChecker.yZ.GetComponent<Collider>().isTrigger = true;
        _blockNearChecker.xyZ.GetComponent<Collider>().isTrigger = true;
        _blockNearChecker.XyZ.GetComponent<Rigidbody>().isKinematic = true;
        _blockNearChecker.yZ.GetComponent<Rigidbody>().isKinematic = true;
        _blockNearChecker.xyZ.GetComponent<Rigidbody>().isKinematic = true;
        _blockNearChecker.Xy = transform.FindChild("BlockNearChecker_Xy").gameObject;
        
        _blockNearChecker.y = transform.FindChild("BlockNearChecker_y").gameObject;
        
        _blockNearChecker.xy = transform.FindChild("BlockNearChecker_xy").gameObject;
        _blockNearChecker.Xy.GetComponent<Collider>().isTrigger = true;
        _blockNearChecker.y.GetComponent<Collider>().isTrigger = true;
        _blockNearChecker.xy.GetComponent<Collider>().isTrigger = true;
        _blockNearChecker.Xy.GetComponent<Rigidbody>().isKinematic = true;
        _blockNearChecker.y.GetComponent<Rigidbody>().isKinematic = true;
        _blockNearChecker.xy.GetComponent<Rigidbody>().isKinematic = true;
        _blockNearChecker.Xyz = transform.FindChild("BlockNearChecker_Xyz").gameObject;
        _blockNearChecker.yz = transform.FindChild("BlockNearChecker_yz").gameObject;
        
        _blockNearChecker.xyz = transform.FindChild("BlockNearChecker_xyz").gameObject;
        _blockNearChecker.Xyz.GetComponent<Collider>().isTrigger = true;
        _blockNearChecker.yz.GetComponent<Collider>().isTrigger = true;
        _blockNearChecker.xyz.GetComponent<Collider>().isTrigger = true;
        _blockNearChecker.Xyz.GetComponent<Rigidbody>().isKinematic = true;
        _blockNearChecker.yz.GetComponent<Rigidbody>().isKinematic = true;
        _blockNearChecker.xyz.GetComponent<Rigidbody>().isKinematic = true;
    }
    /// <summary>
    /// Applies SetActive(b) to all twenty-six checkers; the vertex children are left as they are.
    /// </summary>
    public void CheckerActive(bool b)
    {
        _blockNearChecker.XYZ.SetActive(b);
        _blockNearChecker.YZ.SetActive(b);
        _blockNearChecker.xYZ.SetActive(b);
        _blockNearChecker.XY.SetActive(b);
        _blockNearChecker.Y.SetActive(b);
        _blockNearChecker.xY.SetActive(b);
        _blockNearChecker.XYz.SetActive(b);
        _blockNearChecker.Yz.SetActive(b);
        _blockNearChecker.xYz.SetActive(b);
        _blockNearChecker.XZ.SetActive(b);
        _blockNearChecker.Z.SetActive(b);
        _blockNearChecker.xZ.SetActive(b);
        _blockNearChecker.X.SetActive(b);
        _blockNearChecker.x.SetActive(b);
        _blockNearChecker.Xz.SetActive(b);
        _blockNearChecker.z.SetActive(b);
        _blockNearChecker.xz.SetActive(b);
        _blockNearChecker.XyZ.SetActive(b);
        _blockNearChecker.yZ.SetActive(b);
        _blockNearChecker.xyZ.SetActive(b);
        _blockNearChecker.Xy.SetActive(b);
        _blockNearChecker.y.SetActive(b);
        _blockNearChecker.xy.SetActive(b);
        _blockNearChecker.Xyz.SetActive(b);
        _blockNearChecker.yz.SetActive(b);
        _blockNearChecker.xyz.SetActive(b);
    }

    /// <summary>
    /// True only when every cached Rigidbody reports sleeping, and an empty array gives true. Once
    /// one body is awake, the &amp;&amp; stops calling IsSleeping on the rest. For example, three
    /// bodies with the second one awake give true, then false, then false.
    /// </summary>
    public bool IsSleeping
    {
        get
        {
            bool sleepState = true;
            foreach (Rigidbody rigid in rigidbodies)
            {
                sleepState = sleepState && rigid.IsSleeping();
            }
            return sleepState;
        }
    }

    /// <summary>
    /// Reads _isWallBlock as it stands before Awake, so setting the flag later does not retag the
    /// block.
    /// </summary>
    private void Awake()
    {
        if (_isWallBlock)
        {
            transform.tag = "IsWall";
        }

        rigidbodies = GetComponentsInChildren<Rigidbody>();
        GetMyChecker();
    }

    // Use this for initialization
    void Start()
    {
        _conectionBlockInfomation.target = null;//別に入れなくていいかも知れないがとりあえず
        _conectionBlockInfomation.moveType = ' ';
        _isConection = false;
        _isSurfaceOn = false;
        // Both calls run about 0.01 s after Start returns. By then meshRenderer and
        // materialPropertyBlock, set at the end of Start, exist for BlockChangeColor to use.
        Invoke("CheckIsConection",0.01f);
        Invoke("BlockChangeColor", 0.01f);
        // Wall and goal blocks are forced inoperable before _isCheckCollider copies the flag.
        if (_isWallBlock || _isGoalBlock)
        {
            _isConectionBlock = false;
        }
        // Copied now, before the delayed CheckIsConection can change _isConectionBlock, so that
        // later change does not reach _isCheckCollider.
        _isCheckCollider = _isConectionBlock;

        if (_isSurfaceBlock)
        {
            // The spawned object is placed at this block's position and rotation, but it is not
            // parented to the block and no reference to it is kept.
            Instantiate(_surfacePrefab, transform.position, transform.rotation);
        }
        // Turns off every SphereCollider on this object and its active children, including any
        // checker that uses a sphere.
        if (!_isCheckCollider)
        {
            SphereCollider[] checker = GetComponentsInChildren<SphereCollider>();
            foreach (SphereCollider col in checker)
            {
                col.enabled = false;
            }
        }
        //マテリアルプロパティブロックの初期化
        meshRenderer = GetComponent<MeshRenderer>();
        materialPropertyBlock = new MaterialPropertyBlock();
        colorId = Shader.PropertyToID("_Color");
        emissionColorId = Shader.PropertyToID("_EmissionColor");
    }

    /// <summary>
    /// Marks the block operable only when the GetStageBlock on checker Y has no _contactStageBlock.
    /// Because it runs after Start, its result replaces the flag, including the false that Start
    /// set for wall and goal blocks. _isCheckCollider keeps its earlier copy.
    /// </summary>
    public void CheckIsConection()
    {
        if (_blockNearChecker.Y.GetComponent<GetStageBlock>()._contactStageBlock == null)
        {
            _isConectionBlock = true;
        }
        else
        {
            _isConectionBlock = false;
        }
    }

    // 色の変更メソッド
    public void BlockChangeColor()
    {
        // The checks run in order and the first match wins: wall or inoperable, then goal, then
        // already stepped on, then standard. So a goal block whose _isConectionBlock is false
        // shows the wall colour.
        if (_isWallBlock || !_isConectionBlock)
        {
            BlockColorSet(PlaySceneDataBase.ConstValue.WALL_BLOCK_COLOR);
        }
        else if (_isGoalBlock)
        {
            BlockColorSet(PlaySceneDataBase.ConstValue.GOAL_BLOCK_COLOR);
        }
        else if (_isAlready)
        {
            BlockColorSet(PlaySceneDataBase.ConstValue.ALREADY_BLOCK_COLOR);
        }
        else
        {
            BlockColorSet(PlaySceneDataBase.ConstValue.STANDARD_BLOCK_COLOR);
        }
    }

    /// <summary>
    /// Changes only _Color in the shared block and reapplies it, so an emission colour set earlier
    /// stays on the renderer. UpdateEmmissionColor below does the same for _EmissionColor and keeps
    /// the main colour.
    /// </summary>
    private void BlockColorSet(Color color)
    {
        //マテリアルプロパティのセット
        materialPropertyBlock.SetColor(colorId, color);
        //マテリアルへのセット
        meshRenderer.SetPropertyBlock(materialPropertyBlock);
    }

    //エミッションの色変更だけのメソッド
    public void UpdateEmmissionColor(Color color)
    {
        //マテリアルプロパティのセット
        materialPropertyBlock.SetColor(emissionColorId, color);
        //マテリアルへのセット
        meshRenderer.SetPropertyBlock(materialPropertyBlock);
    }
}
