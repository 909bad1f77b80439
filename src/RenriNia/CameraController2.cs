using UnityEngine;

namespace RenriNia
{
    /// <summary>
    /// Main camera: orbits the stage centre while the mouse is dragged, always looking at it, and is
    /// set onto the joining line when StageBlockConection links two blocks.
    /// </summary>
    public class CameraController2 : MonoBehaviour
    {
        // UIボタンを押している間はカメラを回さない (PlaySceneButtonAction.CameraMove)
        public static bool _isButtonpush;

        // CharacterInfomationがステージの中心に置くオブジェクト
        public GameObject _cameraCenter;

        // マウス1ピクセルあたりの回転角度
        [Range(0.05f, 1.0f)]
        public float _rotateSpeed = 0.25f;

        private Vector3 _lastMousePosition;

        void Start()
        {
            transform.LookAt(_cameraCenter.transform.position);
            _lastMousePosition = Input.mousePosition;
        }

        void Update()
        {
            Vector3 mousePosition = Input.mousePosition;
            if ((Input.GetMouseButton((int)MouseButtonDown.MBD_LEFT) || Input.GetMouseButton((int)MouseButtonDown.MBD_RIGHT)) && !_isButtonpush)
            {
                // Left / right turns about the vertical axis, up / down tilts.
                Vector3 delta = mousePosition - _lastMousePosition;
                Vector3 angles = transform.eulerAngles;
                Quaternion rotation = Quaternion.Euler(angles.x - delta.y * _rotateSpeed, angles.y + delta.x * _rotateSpeed, 0f);
                SetOnLine(rotation * Vector3.back);
            }
            _lastMousePosition = mousePosition;
        }

        /// <summary>
        /// normal: unit vector from the farther joined corner toward the nearer one.
        /// </summary>
        public void UpdatePosition(Vector3 normal)
        {
            // A zero vector gives no line, so the camera stays where it is.
            if (normal != Vector3.zero)
            {
                SetOnLine(normal);
            }
        }

        // 中心からdirectionの方向、今の距離にカメラを置き、中心を向かせる
        private void SetOnLine(Vector3 direction)
        {
            Vector3 center = _cameraCenter.transform.position;
            transform.position = center + direction.normalized * Vector3.Distance(transform.position, center);
            transform.LookAt(center);
        }
    }
}
