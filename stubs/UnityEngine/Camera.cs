// Stand-in for the Unity engine: Camera with a perspective WorldToScreenPoint.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        // Pixels from the bottom-left corner; z is the depth along the camera's +Z in world units.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float f = Screen.height * 0.5f / MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(Screen.width * 0.5f + p.x / p.z * f, Screen.height * 0.5f + p.y / p.z * f, p.z);
        }
    }
}
