/*
 * On start, plays a video from the streaming assets folder, combining that folder path with
 * VideoPath.
 */
using UnityEngine;
using System.IO;

public class SimpleVideoPlay : MonoBehaviour
{
    [Header("Path relative to the streaming Assets")]
    public string VideoPath = "Tutorials/WhiteRoll.mp4";

    void Start()
    {
        UnityEngine.Video.VideoPlayer vp = GetComponent<UnityEngine.Video.VideoPlayer>();
        vp.url = Path.Combine(Application.streamingAssetsPath, VideoPath);
        vp.Play();
    }
}
