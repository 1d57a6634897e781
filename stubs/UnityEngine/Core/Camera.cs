// Stand-in for UnityEngine's Camera (no Unity here): plain settings; Camera.main is the first enabled camera tagged "MainCamera".
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public sealed class Camera : Behaviour
    {
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);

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
    }
}
