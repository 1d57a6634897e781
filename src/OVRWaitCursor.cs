using UnityEngine;

public class OVRWaitCursor : MonoBehaviour
{
    public Vector3 rotateSpeeds = new Vector3(0.0f, 0.0f, -60.0f);

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(rotateSpeeds * Time.smoothDeltaTime);
    }
}
