// Stand-in for UnityEngine's Camera (no Unity here): plain settings; Camera.main is the first enabled camera tagged "MainCamera".
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public sealed class Camera : Behaviour
    {
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float aspect { get; set; } = 16f / 9f;
        public int pixelWidth { get { return 1920; } }
        public int pixelHeight { get { return 1080; } }

        public static Camera main
        {
            get
            {
                foreach (var o in EngineLoop.FindLive(typeof(Camera)))
                {
                    var c = (Camera)o;
                    if (c.enabledFlag && c.gameObject.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }
        public static Camera current { get { return main; } }
        public static Camera[] allCameras
        {
            get
            {
                var l = new List<Camera>();
                foreach (var o in EngineLoop.FindLive(typeof(Camera))) if (((Camera)o).enabledFlag) l.Add((Camera)o);
                return l.ToArray();
            }
        }
        public static int allCamerasCount { get { return allCameras.Length; } }
    }
}
