/*
 * Shows the tracked headset camera's feed on a material and sizes and places a target transform to
 * match. OnEnable acquires the camera source and disables the component when there is no camera;
 * OnDisable releases it, so the two calls stay paired. Update applies the texture, the crop, the
 * aspect-corrected scale and the tracked pose.
 */
using UnityEngine;
using Valve.VR;

public class SteamVR_TestTrackedCamera : MonoBehaviour
{
    public Material material;
    public Transform target;
    public bool undistorted = true;
    public bool cropped = true;

    void OnEnable()
    {
        var source = SteamVR_TrackedCamera.Source(undistorted);
        var handle = source.Acquire();

        if (!source.hasCamera)
        {
            // Disabling here triggers OnDisable, which releases the source acquired above.
            enabled = false;
        }
    }

    void OnDisable()
    {
        material.mainTexture = null;
        var source = SteamVR_TrackedCamera.Source(undistorted);
        source.Release();
    }

    void Update()
    {
        var source = SteamVR_TrackedCamera.Source(undistorted);
        var texture = source.texture;
        if (texture == null)
        {
            return;
        }

        material.mainTexture = texture;

        var aspect = (float)texture.width / (float)texture.height;

        if (cropped)
        {
            var frameBounds = source.frameBounds;
            material.mainTextureOffset = new Vector2(frameBounds.uMin, frameBounds.vMin);

            var uScale = frameBounds.uMax - frameBounds.uMin;
            var vScale = frameBounds.vMax - frameBounds.vMin;
            material.mainTextureScale = new Vector2(uScale, vScale);

            var horizontal = Mathf.Abs(uScale / vScale);
            // Example: a 640×480 frame gives 1.333; with uScale 0.5 and vScale 1 it becomes 0.667,
            // and the target's Y scale becomes 1.5.
            aspect *= horizontal;
        }
        else
        {
            material.mainTextureOffset = Vector2.zero;
            // A scale of -1 on V flips the uncropped image vertically.
            material.mainTextureScale = new Vector2(1, -1);
        }

        target.localScale = new Vector3(1, 1 / aspect, 1);

        // The pose is applied only when the source reports tracking; otherwise the target keeps
        // its last pose.
        if (source.hasTracking)
        {
            var t = source.transform;
            target.localPosition = t.pos;
            target.localRotation = t.rot;
        }
    }
}
