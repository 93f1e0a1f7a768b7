// Stands in for Unity's Camera: a plain perspective projection onto the 1280x720 screen; nothing is rendered.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        const float Near = 0.3f;
        static readonly List<Camera> cameras = new List<Camera>();

        static Camera()
        {
            Host.OnReset += () => cameras.Clear();
        }

        public Camera()
        {
            cameras.Add(this);
        }

        public float fieldOfView { get; set; } = 60f;

        public RenderTexture targetTexture { get; set; }

        // The first enabled camera tagged MainCamera, else the first enabled camera, else null.
        public static Camera main
        {
            get
            {
                var all = allCameras;
                return all.FirstOrDefault(c => c.tag == "MainCamera") ?? all.FirstOrDefault();
            }
        }

        // Enabled cameras on active objects of the loaded scenes, in creation order.
        public static Camera[] allCameras
        {
            get
            {
                cameras.RemoveAll(c => !c);
                return cameras.Where(c => c.isActiveAndEnabled).ToArray();
            }
        }

        // Pixels from the bottom left, z the distance in front of the camera (negative behind it).
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = Math.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
            float h = HalfHeight();
            float w = h * Screen.width / Screen.height;
            return new Vector3((local.x / (z * w) + 1f) * 0.5f * Screen.width, (local.y / (z * h) + 1f) * 0.5f * Screen.height, local.z);
        }

        // From the near plane through the screen point.
        public Ray ScreenPointToRay(Vector3 position)
        {
            float h = HalfHeight();
            float w = h * Screen.width / Screen.height;
            var dir = transform.rotation * new Vector3((position.x / Screen.width * 2f - 1f) * w, (position.y / Screen.height * 2f - 1f) * h, 1f);
            return new Ray(transform.position + dir * Near, dir);
        }

        float HalfHeight()
        {
            return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }
    }
}
