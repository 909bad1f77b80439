/*
 * Detects pairs of tagged stage blocks that look joined edge to edge from the main camera's view,
 * and links them for movement. Start collects the blocks once; a left or right mouse press only
 * clears links, and a release switches on the blocks' checkers, runs ReSet then Set twice, and
 * switches them off again. For each pair, Set tries four sides: first neighbour contact through
 * ConnectionStage, then ConnectionStageBlock, which runs an orientation-dependent ordering test
 * (ConnectionChecker1) before raycasts and a screen-space vertex match (ConnectionChecker2). A
 * found link writes target, moveType, the connected flag and emission on both blocks, and passes a
 * direction to the camera's CameraController2.UpdatePosition.
 */
using UnityEngine;
using UnityEngine.UI;

//ステージブロック同士が正確にくっついているかのコード
public class StageBlockConection:MonoBehaviour{
    
    //メインカメラを代入してください
    public GameObject _mainCamera;
    public GameObject _cameraCenter;
    /// <summary>
    /// Tolerance in screen pixels, applied separately to x and y after projection; two vertices
    /// count as touching when each axis differs by at most this much.
    /// </summary>
    const float ALLOWABLE_ERROR = 40.0f;    //この座標誤差が大きくなると生成がおかしくなります
    /// <summary>
    /// Filled in Start from the "StageBlock" tag, replacing anything assigned in the Inspector;
    /// FindGameObjectsWithTag returns only blocks active at that moment, and the array is not
    /// refreshed later.
    /// </summary>
    public GameObject[] _stageBlocks;
    private const float EMISSION_LEVEL = 0.2f;   //コードが見やすくなるように設定した変数

    private Vector3 debugStart;
    private Vector3 debugDir;
    /// <summary>
    /// Grey with all three channels at EMISSION_LEVEL and alpha 1; Set applies it to both blocks of
    /// a found link, and ReSet turns emission back to black.
    /// </summary>
    private Color emissionColor = new Color(EMISSION_LEVEL, EMISSION_LEVEL, EMISSION_LEVEL);
    
    //2次元ベクトルの比較
    private bool VectorComparator(Vector3 vec1, Vector3 vec2, float allowable){
        if(Mathf.Abs(vec1.x - vec2.x)<= allowable &&
           Mathf.Abs(vec1.y - vec2.y)<= allowable &&
           Mathf.Abs(vec1.z - vec2.z)<= allowable ){
            return true;
        }else{
            return false;
        }
    }

    //次に頂点の大きさを確かめるマン
    private bool ConnectionChecker1(Vector3 vec2, Vector3 vec4,char c, Vector3 blockAngle){
        switch(c){
            case 'X':       //ある頂点XYZと別の頂点xYzのx座標を比較(この場合はx座標が大きいか)し、is_case1_XをTrueにします
                //Y軸回転が0or360°でZ軸回転が0or360°の場合
                if((Mathf.Abs(blockAngle.x) == 0 && Mathf.Abs(blockAngle.z) == 0) || 
                   (Mathf.Abs(blockAngle.x) == 360 && Mathf.Abs(blockAngle.z) == 360)){
                    if(vec2.x <= vec4.x){
                        return true;
                    }
                //Y軸回転が90°でZ軸回転が0or360°の場合
                }else if(blockAngle.x == 90 && blockAngle.z == 0 ||
                         blockAngle.x == -270 && blockAngle.z == 0){
                    if(vec2.x <= vec4.x){
                        return true;
                    }
                //Y軸回転が-90°でZ軸回転が0or360°の場合
                }else if(blockAngle.x == -90 && blockAngle.z == 0 ||
                         blockAngle.x == 270 && blockAngle.z == 0){
                    if(vec2.x <= vec4.x){
                        return true;
                    }
                //Y軸回転が180°でZ軸回転が0or360°の場合
                }else if(blockAngle.x == 180 && blockAngle.z == 0 ||
                         blockAngle.x == -180 && blockAngle.z == 0){
                    if(vec2.x <= vec4.x){
                        return true;
                    }
                //Y軸回転が0or360°でZ軸回転が90°の場合
                }else if(blockAngle.x == 0 && blockAngle.z == 90 || 
                         blockAngle.x == 0 && blockAngle.z == -270){
                    if(vec2.y <= vec4.y){
                        return true;
                    }
                //Y軸回転が0or360°でZ軸回転が-90°の場合
                }else if(blockAngle.x == 0 && blockAngle.z == -90 ||
                         blockAngle.x == 0 && blockAngle.z == 270){
                    if(vec2.y >= vec4.y){
                        return true;
                    }
                //Y軸回転が0or360°でZ軸回転が180°の場合
                }else if(blockAngle.x == 0 && blockAngle.z == 180 ||
                         blockAngle.x == 0 && blockAngle.z == -180){
                    if(vec2.x >= vec4.x){
                        return true;
                    }
                }
                return false;
            // Mirror of 'X': every branch uses the same axis with the opposite comparison.
            case 'x':       //後はこの繰り返し
                //Y軸回転が0or360°でZ軸回転が0or360°の場合
                if((Mathf.Abs(blockAngle.x) == 0 && Mathf.Abs(blockAngle.z) == 0) || 
                   (Mathf.Abs(blockAngle.x) == 360 && Mathf.Abs(blockAngle.z) == 360)){
                    if(vec2.x >= vec4.x){
                        return true;
                    }
                //Y軸回転が90°でZ軸回転が0or360°の場合
                }else if(blockAngle.x == 90 && blockAngle.z == 0 ||
                         blockAngle.x == -270 && blockAngle.z == 0){
                    if(vec2.x >= vec4.x){
                        return true;
                    }
                //Y軸回転が-90°でZ軸回転が0or360°の場合
                }else if(blockAngle.x == -90 && blockAngle.z == 0 ||
                         blockAngle.x == 270 && blockAngle.z == 0){
                    if(vec2.x >= vec4.x){
                        return true;
                    }
                //Y軸回転が180°でZ軸回転が0or360°の場合
                }else if(blockAngle.x == 180 && blockAngle.z == 0 ||
                         blockAngle.x == -180 && blockAngle.z == 0){
                    if(vec2.x >= vec4.x){
                        return true;
                    }
                //Y軸回転が0or360°でZ軸回転が90°の場合
                }else if(blockAngle.x == 0 && blockAngle.z == 90 || 
                         blockAngle.x == 0 && blockAngle.z == -270){
                    if(vec2.y >= vec4.y){
                        return true;
                    }
                //Y軸回転が0or360°でZ軸回転が-90°の場合
                }else if(blockAngle.x == 0 && blockAngle.z == -90 ||
                         blockAngle.x == 0 && blockAngle.z == 270){
                    if(vec2.y <= vec4.y){
                        return true;
                    }
                //Y軸回転が0or360°でZ軸回転が180°の場合
                }else if(blockAngle.x == 0 && blockAngle.z == 180 ||
                         blockAngle.x == 0 && blockAngle.z == -180){
                    if(vec2.x <= vec4.x){
                        return true;
                    }
                }
                return false;
            // For Z, x rotations of 90 and 270 switch the comparison to y with opposite signs, x
            // at 180 reverses the z comparison, and all three z rotations keep vec2.z <= vec4.z.
            case 'Z':
                //Y軸回転が0or360°でZ軸回転が0or360°の場合
                if((Mathf.Abs(blockAngle.x) == 0 && Mathf.Abs(blockAngle.z) == 0) || 
                   (Mathf.Abs(blockAngle.x) == 360 && Mathf.Abs(blockAngle.z) == 360)){
                    if(vec2.z <= vec4.z){
                        return true;
                    }
                //Y軸回転が90°でZ軸回転が0or360°の場合
                }else if(blockAngle.x == 90 && blockAngle.z == 0 ||
                         blockAngle.x == -270 && blockAngle.z == 0){
                    if(vec2.y >= vec4.y){
                        return true;
                    }
                //Y軸回転が-90°でZ軸回転が0or360°の場合
                }else if(blockAngle.x == -90 && blockAngle.z == 0 ||
                         blockAngle.x == 270 && blockAngle.z == 0){
                    if(vec2.y <= vec4.y){
                        return true;
                    }
                //Y軸回転が180°でZ軸回転が0or360°の場合
                }else if(blockAngle.x == 180 && blockAngle.z == 0 ||
                         blockAngle.x == -180 && blockAngle.z == 0){
                    if(vec2.z >= vec4.z){
                        return true;
                    }
                //Y軸回転が0or360°でZ軸回転が90°の場合
                }else if(blockAngle.x == 0 && blockAngle.z == 90 || 
                         blockAngle.x == 0 && blockAngle.z == -270){
                    if(vec2.z <= vec4.z){
                        return true;
                    }
                //Y軸回転が0or360°でZ軸回転が-90°の場合
                }else if(blockAngle.x == 0 && blockAngle.z == -90 ||
                         blockAngle.x == 0 && blockAngle.z == 270){
                    if(vec2.z <= vec4.z){
                        return true;
                    }
                //Y軸回転が0or360°でZ軸回転が180°の場合
                }else if(blockAngle.x == 0 && blockAngle.z == 180 ||
                         blockAngle.x == 0 && blockAngle.z == -180){
                    if(vec2.z <= vec4.z){
                        return true;
                    }
                }
                return false;
            // Mirror of 'Z', with every comparison reversed.
            case 'z':
                //Y軸回転が0or360°でZ軸回転が0or360°の場合
                if((Mathf.Abs(blockAngle.x) == 0 && Mathf.Abs(blockAngle.z) == 0) || 
                   (Mathf.Abs(blockAngle.x) == 360 && Mathf.Abs(blockAngle.z) == 360)){
                    if(vec2.z >= vec4.z){
                        return true;
                    }
                //Y軸回転が90°でZ軸回転が0or360°の場合
                }else if(blockAngle.x == 90 && blockAngle.z == 0 ||
                         blockAngle.x == -270 && blockAngle.z == 0){
                    if(vec2.y <= vec4.y){
                        return true;
                    }
                //Y軸回転が-90°でZ軸回転が0or360°の場合
                }else if(blockAngle.x == -90 && blockAngle.z == 0 ||
                         blockAngle.x == 270 && blockAngle.z == 0){
                    if(vec2.y >= vec4.y){
                        return true;
                    }
                //Y軸回転が180°でZ軸回転が0or360°の場合
                }else if(blockAngle.x == 180 && blockAngle.z == 0 ||
                         blockAngle.x == -180 && blockAngle.z == 0){
                    if(vec2.z <= vec4.z){
                        return true;
                    }
                //Y軸回転が0or360°でZ軸回転が90°の場合
                }else if(blockAngle.x == 0 && blockAngle.z == 90 || 
                         blockAngle.x == 0 && blockAngle.z == -270){
                    if(vec2.z >= vec4.z){
                        return true;
                    }
                //Y軸回転が0or360°でZ軸回転が-90°の場合
                }else if(blockAngle.x == 0 && blockAngle.z == -90 ||
                         blockAngle.x == 0 && blockAngle.z == 270){
                    if(vec2.z >= vec4.z){
                        return true;
                    }
                //Y軸回転が0or360°でZ軸回転が180°の場合
                }else if(blockAngle.x == 0 && blockAngle.z == 180 ||
                         blockAngle.x == 0 && blockAngle.z == -180){
                    if(vec2.z >= vec4.z){
                        return true;
                    }
                }
                return false;
            default:    //Falseならここでreturnする
                return false;
        }
    }
    
    /// <summary>
    /// Decides whether edge vec1–vec2 of baseObject and edge vec3–vec4 of target coincide on
    /// screen. It rejects identical corners, then rejects the pair if both corner pairs are
    /// obstructed according to ConnectionChecker2_1 in either ray direction; otherwise it projects
    /// all four points and requires vec1 to match vec3 and vec2 to match vec4 within
    /// ALLOWABLE_ERROR pixels. Any exception is logged and treated as no connection.
    /// </summary>
    private bool ConnectionChecker2(Vector3 vec1, Vector3 vec2, Vector3 vec3, Vector3 vec4, GameObject baseObject, GameObject target){
        try{
            // Unity's Vector3 == is an approximate comparison, so corners that nearly coincide in
            // world space also end here with false.
            if(vec1 == vec3 || vec2 == vec4){
                return false;
            }
            //これはRaycastで程よい間隔を探すプログラム
            if(ConnectionChecker2_1(vec1, vec3, baseObject, target)||
               ConnectionChecker2_1(vec3, vec1, baseObject, target)){
                if(ConnectionChecker2_1(vec2, vec4, baseObject, target)||
                   ConnectionChecker2_1(vec4, vec2, baseObject, target)){
                    return false;
                }
            }
            Vector3[] posArray = new Vector3[4];
            //2次元データに変換、人間の目線的に近ければTrue、離れていたらFalseを出力してくれる
            posArray[0] = _mainCamera.GetComponent<Camera>().WorldToScreenPoint(vec1);
            posArray[1] = _mainCamera.GetComponent<Camera>().WorldToScreenPoint(vec2);
            posArray[2] = _mainCamera.GetComponent<Camera>().WorldToScreenPoint(vec3);
            posArray[3] = _mainCamera.GetComponent<Camera>().WorldToScreenPoint(vec4);
            // Screen z is the distance from the camera, so clearing it makes the comparison purely
            // 2D and lets blocks at different depths match when they overlap on screen.
            for(int i = 0; i < 4; i++){
                posArray[i].z = 0.0f;
            }
            // Example: screen points (400,300) and (430,280) differ by 30 and 20, both within 40,
            // so that corner pair matches; both corner pairs must match for true.
            if(VectorComparator(posArray[0], posArray[2], ALLOWABLE_ERROR) && 
               VectorComparator(posArray[1], posArray[3], ALLOWABLE_ERROR)){
                    return true;
            }else{
                return false;
            }
        }catch{
            Debug.Log("ConectionChecker2:エラー");
            return false;
        }
    }
    
    //これリソースマン
    private bool ConnectionChecker2_1(Vector3 vecBase, Vector3 vecTarget, GameObject objBase, GameObject objTarget){
        while(true){
            RaycastHit hitInfo;
            if(Physics.Raycast(vecBase, vecTarget - vecBase, out hitInfo)){
                // objTarget is the target block passed from ConnectionChecker2 in every call, even
                // when the ray is cast from vec3 back toward vec1.
                if(hitInfo.collider.gameObject == objTarget || 
                   hitInfo.point == vecTarget){
                    return false;
                }else if(hitInfo.point == vecBase){
                    hitInfo.collider.gameObject.SetActive(false);
                }else{
                    return true;
                }
            }else{
                return false;
            }
        }
    }
    
    //まず、エンプティーオブジェクトが飛ばす方向にレイを飛ばして程よい間隔は探す
    //Trueなら、もう一回Raycastを撃って、本当にくっついているか確認する
    private bool ConnectionStageBlock(Vector3 vec1, Vector3 vec2, Vector3 vec3, Vector3 vec4, GameObject baseObject, GameObject target, char c){
        if(ConnectionChecker1(vec1, vec3, c, baseObject.transform.eulerAngles)){
            if(ConnectionChecker2(vec1, vec2, vec3, vec4, baseObject, target)){
                return true;
            }else{
                return false;
            }
        }else{
            return false;
        }
    }

    //これ、存在する意味あるかな
    private bool ConnectionStage(float pos1, float pos2, GameObject obj1, GameObject obj2, GameObject obj3, GameObject obj4){
        if(pos1 > pos2){
            if(obj1.GetComponent<GetStageBlock>()._contactStageBlock != null){
                return true;
            }
        }else if(pos1 < pos2){
            if(obj2.GetComponent<GetStageBlock>()._contactStageBlock != null){
                return true;
            }
        }
        if(obj3.GetComponent<GetStageBlock>()._contactStageBlock != null ||
           obj4.GetComponent<GetStageBlock>()._contactStageBlock != null){
            return true;
        }
        return false;
    }

    //友達との集合場所
    private void Start(){
        _stageBlocks = GameObject.FindGameObjectsWithTag("StageBlock");
        for(int i = 0; i < _stageBlocks.Length; i++){
            _stageBlocks[i].GetComponent<StageBlockInfomation>().CheckerActive(false);
        }
    }
    //開始!
    public void Set(){
        for(int i = 0; i < _stageBlocks.Length - 1; i++){
            for(int j = i + 1; j < _stageBlocks.Length; j++){
                StageBlockInfomation base1 = _stageBlocks[i].GetComponent<StageBlockInfomation>();
                StageBlockInfomation base2 = _stageBlocks[j].GetComponent<StageBlockInfomation>();
                // Pairs are skipped when either block reports contact on its Y checker, is not a
                // connection block, or is a wall block.
                if(i == j ||
                   base1._blockNearChecker.Y.GetComponent<GetStageBlock>()._contactStageBlock != null ||
                   base2._blockNearChecker.Y.GetComponent<GetStageBlock>()._contactStageBlock != null){
                    continue;
                }
                if(!base1._isConectionBlock || !base2._isConectionBlock){
                    continue;
                }
                // Blocks at exactly the same height are never linked; the float comparison is
                // exact.
                if(_stageBlocks[i].transform.position.y == _stageBlocks[j].transform.position.y){
                    continue;
                }
                if(base1._isWallBlock || base2._isWallBlock){
                    continue;
                }
                Vector3 camPos = _mainCamera.transform.position;
                Vector3[] blockVertexArray = new Vector3[4];
                bool isContact;

                // X side: base1's XYZ and XYz corners are matched against base2's xYZ and xYz
                // corners, in that pairing.
                blockVertexArray[0] = base1._blockVertex.XYZ.transform.position;
                blockVertexArray[1] = base1._blockVertex.XYz.transform.position;
                blockVertexArray[2] = base2._blockVertex.xYZ.transform.position;
                blockVertexArray[3] = base2._blockVertex.xYz.transform.position;
                // base1's Euler x picks the axis of the position comparison: at 0 or 180 the z
                // positions are compared, otherwise the x positions; base1's X-side checkers are
                // tested first.
                if(_stageBlocks[i].transform.eulerAngles.x == 0 || _stageBlocks[i].transform.eulerAngles.x == 180){
                    isContact = ConnectionStage(_stageBlocks[i].transform.position.z, _stageBlocks[j].transform.position.z, base1._blockNearChecker.Xz, base1._blockNearChecker.XZ, base1._blockNearChecker.X, base1._blockNearChecker.XY);
                }else{
                    isContact = ConnectionStage(_stageBlocks[i].transform.position.x, _stageBlocks[j].transform.position.x, base1._blockNearChecker.Xz, base1._blockNearChecker.XZ, base1._blockNearChecker.X, base1._blockNearChecker.XY);
                }
                // If base1's side is clear, base2's opposite side is checked with the positions
                // swapped.
                if(!isContact){
                    if(_stageBlocks[i].transform.eulerAngles.x == 0 || _stageBlocks[i].transform.eulerAngles.x == 180){
                        isContact = ConnectionStage(_stageBlocks[j].transform.position.z, _stageBlocks[i].transform.position.z, base2._blockNearChecker.xz, base2._blockNearChecker.xZ, base2._blockNearChecker.x, base2._blockNearChecker.xY);
                    }else{
                        isContact = ConnectionStage(_stageBlocks[j].transform.position.x, _stageBlocks[i].transform.position.x, base2._blockNearChecker.xz, base2._blockNearChecker.xZ, base2._blockNearChecker.x, base2._blockNearChecker.xY);
                    }
                }
                // A link needs both sides clear and the geometric test to pass.
                if(!isContact && ConnectionStageBlock(blockVertexArray[0], blockVertexArray[1], blockVertexArray[2], blockVertexArray[3], _stageBlocks[i], _stageBlocks[j], 'X')){
                    float dist1 = Vector3.Distance(blockVertexArray[0], camPos);
                    float dist2 = Vector3.Distance(blockVertexArray[2], camPos);
                    // Points from the farther of vertices [0] and [2] to the one nearer the
                    // camera: dist1 = 5, dist2 = 8 gives vertex[0] minus vertex[2], normalised.
                    // With equal distances both choices pick vertex[2], the difference is zero and
                    // Unity's Normalize returns the zero vector.
                    Vector3 normal = Vector3.Normalize((dist1 < dist2 ? blockVertexArray[0] : blockVertexArray[2]) - (dist1 > dist2 ? blockVertexArray[0] : blockVertexArray[2]));
                    _mainCamera.GetComponent<RenriNia.CameraController2>().UpdatePosition(normal);
                    // Each block stores the other as target, and the move types are the two cases
                    // of the same letter, here X for base1 and x for base2.
                    base1._conectionBlockInfomation.target = _stageBlocks[j];
                    base1._conectionBlockInfomation.moveType = 'X';
                    base1._isConection = true;
                    base1.UpdateEmmissionColor(emissionColor);
                    base2._conectionBlockInfomation.target = _stageBlocks[i];
                    base2._conectionBlockInfomation.moveType = 'x';
                    base2._isConection = true;
                    base2.UpdateEmmissionColor(emissionColor);
                }

                // x side: the same steps with the roles of the X and x corners and checkers
                // swapped.
                blockVertexArray[0] = base1._blockVertex.xYZ.transform.position;
                blockVertexArray[1] = base1._blockVertex.xYz.transform.position;
                blockVertexArray[2] = base2._blockVertex.XYZ.transform.position;
                blockVertexArray[3] = base2._blockVertex.XYz.transform.position;
                if(_stageBlocks[i].transform.eulerAngles.x == 0 || _stageBlocks[i].transform.eulerAngles.x == 180){
                    isContact = ConnectionStage(_stageBlocks[i].transform.position.z, _stageBlocks[j].transform.position.z, base1._blockNearChecker.xz, base1._blockNearChecker.xZ, base1._blockNearChecker.x, base1._blockNearChecker.xY);
                }else{
                    isContact = ConnectionStage(_stageBlocks[i].transform.position.x, _stageBlocks[j].transform.position.x, base1._blockNearChecker.xz, base1._blockNearChecker.xZ, base1._blockNearChecker.x, base1._blockNearChecker.xY);
                }
                if(!isContact){
                    if(_stageBlocks[i].transform.eulerAngles.x == 0 || _stageBlocks[i].transform.eulerAngles.x == 180){
                        isContact = ConnectionStage(_stageBlocks[j].transform.position.z, _stageBlocks[i].transform.position.z, base2._blockNearChecker.Xz, base2._blockNearChecker.XZ, base2._blockNearChecker.X, base2._blockNearChecker.XY);
                    }else{
                        isContact = ConnectionStage(_stageBlocks[j].transform.position.x, _stageBlocks[i].transform.position.x, base2._blockNearChecker.Xz, base2._blockNearChecker.XZ, base2._blockNearChecker.X, base2._blockNearChecker.XY);
                    }
                }
                if(!isContact && ConnectionStageBlock(blockVertexArray[0], blockVertexArray[1], blockVertexArray[2], blockVertexArray[3], _stageBlocks[i], _stageBlocks[j], 'x')){
                    float dist1 = Vector3.Distance(blockVertexArray[0], camPos);
                    float dist2 = Vector3.Distance(blockVertexArray[2], camPos);
                    Vector3 normal = Vector3.Normalize((dist1 < dist2 ? blockVertexArray[0] : blockVertexArray[2]) - (dist1 > dist2 ? blockVertexArray[0] : blockVertexArray[2]));
                    _mainCamera.GetComponent<RenriNia.CameraController2>().UpdatePosition(normal);
                    base1._conectionBlockInfomation.target = _stageBlocks[j];
                    base1._conectionBlockInfomation.moveType = 'x';
                    base1._isConection = true;
                    base1.UpdateEmmissionColor(emissionColor);
                    base2._conectionBlockInfomation.target = _stageBlocks[i];
                    base2._conectionBlockInfomation.moveType = 'X';
                    base2._isConection = true;
                    base2.UpdateEmmissionColor(emissionColor);
                }

                // Z side: base1's XYZ and xYZ corners against base2's XYz and xYz; here base1's
                // Euler z decides, with 0 or 180 comparing x positions and anything else comparing
                // z positions.
                blockVertexArray[0] = base1._blockVertex.XYZ.transform.position;
                blockVertexArray[1] = base1._blockVertex.xYZ.transform.position;
                blockVertexArray[2] = base2._blockVertex.XYz.transform.position;
                blockVertexArray[3] = base2._blockVertex.xYz.transform.position;
                if(_stageBlocks[i].transform.eulerAngles.z == 0 || _stageBlocks[i].transform.eulerAngles.z == 180){
                    isContact = ConnectionStage(_stageBlocks[i].transform.position.x, _stageBlocks[j].transform.position.x, base1._blockNearChecker.xZ, base1._blockNearChecker.XZ, base1._blockNearChecker.Z, base1._blockNearChecker.YZ);
                }else{
                    isContact = ConnectionStage(_stageBlocks[i].transform.position.z, _stageBlocks[j].transform.position.z, base1._blockNearChecker.xZ, base1._blockNearChecker.XZ, base1._blockNearChecker.Z, base1._blockNearChecker.YZ);
                }
                if(!isContact){
                    if(_stageBlocks[i].transform.eulerAngles.z == 0 || _stageBlocks[i].transform.eulerAngles.z == 180){
                        isContact = ConnectionStage(_stageBlocks[j].transform.position.x, _stageBlocks[i].transform.position.x, base2._blockNearChecker.xz, base2._blockNearChecker.Xz, base2._blockNearChecker.z, base2._blockNearChecker.Yz);
                    }else{
                        isContact = ConnectionStage(_stageBlocks[j].transform.position.z, _stageBlocks[i].transform.position.z, base2._blockNearChecker.xz, base2._blockNearChecker.Xz, base2._blockNearChecker.z, base2._blockNearChecker.Yz);
                    }
                }
                if(!isContact && ConnectionStageBlock(blockVertexArray[0], blockVertexArray[1], blockVertexArray[2], blockVertexArray[3], _stageBlocks[i], _stageBlocks[j], 'Z')){
                    float dist1 = Vector3.Distance(blockVertexArray[0], camPos);
                    float dist2 = Vector3.Distance(blockVertexArray[2], camPos);
                    Vector3 normal = Vector3.Normalize((dist1 < dist2 ? blockVertexArray[0] : blockVertexArray[2]) - (dist1 > dist2 ? blockVertexArray[0] : blockVertexArray[2]));
                    _mainCamera.GetComponent<RenriNia.CameraController2>().UpdatePosition(normal);
                    base1._conectionBlockInfomation.target = _stageBlocks[j];
                    base1._conectionBlockInfomation.moveType = 'Z';
                    base1._isConection = true;
                    base1.UpdateEmmissionColor(emissionColor);
                    base2._conectionBlockInfomation.target = _stageBlocks[i];
                    base2._conectionBlockInfomation.moveType = 'z';
                    base2._isConection = true;
                    base2.UpdateEmmissionColor(emissionColor);
                }

                // z side: instead of an isContact flag, contact on either block ends this pair
                // with continue, which has the same effect because this is the last side tested.
                blockVertexArray[0] = base1._blockVertex.XYz.transform.position;
                blockVertexArray[1] = base1._blockVertex.xYz.transform.position;
                blockVertexArray[2] = base2._blockVertex.XYZ.transform.position;
                blockVertexArray[3] = base2._blockVertex.xYZ.transform.position;
                if(_stageBlocks[i].transform.eulerAngles.z == 0 || _stageBlocks[i].transform.eulerAngles.z == 180){
                    if(ConnectionStage(_stageBlocks[i].transform.position.x, _stageBlocks[j].transform.position.x, base1._blockNearChecker.xz, base1._blockNearChecker.Xz, base1._blockNearChecker.z, base1._blockNearChecker.Yz)){
                        continue;
                    }
                }else{
                    if(ConnectionStage(_stageBlocks[i].transform.position.z, _stageBlocks[j].transform.position.z, base1._blockNearChecker.xz, base1._blockNearChecker.Xz, base1._blockNearChecker.z, base1._blockNearChecker.Yz)){
                        continue;
                    }
                }
                if(_stageBlocks[i].transform.eulerAngles.z == 0 || _stageBlocks[i].transform.eulerAngles.z == 180){
                    if(ConnectionStage(_stageBlocks[j].transform.position.x, _stageBlocks[i].transform.position.x, base2._blockNearChecker.xZ, base2._blockNearChecker.XZ, base2._blockNearChecker.Z, base2._blockNearChecker.YZ)){
                        continue;
                    }
                }else{
                    if(ConnectionStage(_stageBlocks[j].transform.position.z, _stageBlocks[i].transform.position.z, base2._blockNearChecker.xZ, base2._blockNearChecker.XZ, base2._blockNearChecker.Z, base2._blockNearChecker.YZ)){
                        continue;
                    }
                }
                if(ConnectionStageBlock(blockVertexArray[0], blockVertexArray[1], blockVertexArray[2], blockVertexArray[3], _stageBlocks[i], _stageBlocks[j], 'z')){
                    float dist1 = Vector3.Distance(blockVertexArray[0], camPos);
                    float dist2 = Vector3.Distance(blockVertexArray[2], camPos);
                    Vector3 normal = Vector3.Normalize((dist1 < dist2 ? blockVertexArray[0] : blockVertexArray[2]) - (dist1 > dist2 ? blockVertexArray[0] : blockVertexArray[2]));
                    _mainCamera.GetComponent<RenriNia.CameraController2>().UpdatePosition(normal);
                    base1._conectionBlockInfomation.target = _stageBlocks[j];
                    base1._conectionBlockInfomation.moveType = 'z';
                    base1._isConection = true;
                    base1.UpdateEmmissionColor(emissionColor);
                    base2._conectionBlockInfomation.target = _stageBlocks[i];
                    base2._conectionBlockInfomation.moveType = 'Z';
                    base2._isConection = true;
                    base2.UpdateEmmissionColor(emissionColor);
                }
            }
        }
        // Undoes the SetActive(false) calls that ConnectionChecker2_1 made on stage blocks,
        // whether or not any link was made.
        for(int i = 0; i < _stageBlocks.Length; i++){
            _stageBlocks[i].SetActive(true);
        }
    }
    /// <summary>
    /// Clears every cached block's link: no target, moveType set to a space, not connected,
    /// emission black.
    /// </summary>
    public void ReSet(){
        for(int i = 0; i < _stageBlocks.Length; i++){
            StageBlockInfomation blockInfo = _stageBlocks[i].GetComponent<StageBlockInfomation>();
            blockInfo._conectionBlockInfomation.target = null;
            blockInfo._conectionBlockInfomation.moveType = ' ';
            blockInfo._isConection = false;
            blockInfo.UpdateEmmissionColor(Color.black);
        }
    }
    /// <summary>
    /// Uses the left and right buttons from RenriNia.MouseButtonDown; pressing only clears links,
    /// releasing rebuilds them.
    /// </summary>
    private void Update(){
        // On press the checkers are switched on for the duration of ReSet and off again right
        // after.
        if(Input.GetMouseButtonDown((int)RenriNia.MouseButtonDown.MBD_LEFT) || Input.GetMouseButtonDown((int)RenriNia.MouseButtonDown.MBD_RIGHT)){
            for(int i = 0; i < _stageBlocks.Length; i++){
                _stageBlocks[i].GetComponent<StageBlockInfomation>().CheckerActive(true);
            }
            ReSet();
            for(int i = 0; i < _stageBlocks.Length; i++){
                _stageBlocks[i].GetComponent<StageBlockInfomation>().CheckerActive(false);
            }
        }
        // On release the checkers are active while ReSet and Set run, the window in which Set
        // reads _contactStageBlock from them, and are switched off afterwards.
        if(Input.GetMouseButtonUp((int)RenriNia.MouseButtonDown.MBD_LEFT) || Input.GetMouseButtonUp((int)RenriNia.MouseButtonDown.MBD_RIGHT)){
            for(int i = 0; i < _stageBlocks.Length; i++){
                _stageBlocks[i].GetComponent<StageBlockInfomation>().CheckerActive(true);
            }
            //2回やるの、でないと適正に接続ができない
            for(int i = 0; i < 2; i++){
                ReSet();
                Set();
            }
            for(int i = 0; i < _stageBlocks.Length; i++){
                _stageBlocks[i].GetComponent<StageBlockInfomation>().CheckerActive(false);
            }
        }
    }
}
