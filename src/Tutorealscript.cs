using UnityEngine;

public class Tutorealscript : MonoBehaviour
{
    public GameObject _finger;
    public GameObject _startButton;
    public GameObject _tutorealPanel;

    public int _moveSpeed;

    public Vector3 _startPos;
    public Vector3 _currentPos;
    public Vector3 _targetPos;

    // Use this for initialization
    void Start()
    {
        _startPos = _finger.transform.position;
        _currentPos = _finger.transform.position;
        _targetPos = _startButton.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // The position is applied before stepping, so the finger is drawn one frame behind
        // _currentPos.
        _finger.transform.position = _currentPos;

        _currentPos.x = Mathf.MoveTowards(_currentPos.x, _targetPos.x, _moveSpeed * Time.deltaTime);
        _currentPos.y = Mathf.MoveTowards(_currentPos.y, _targetPos.y, _moveSpeed * Time.deltaTime);
        // When it reaches the button on both axes, it jumps back to the start point and the loop
        // repeats. Z never changes, so it is not compared.
        if (_currentPos.x == _targetPos.x && _currentPos.y == _targetPos.y)
        {
            _currentPos = _startPos;
        }

    }
    public void SetNonActive()
    {
        _tutorealPanel.SetActive(false);
    }
}
