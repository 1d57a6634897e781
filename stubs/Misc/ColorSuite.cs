// Stand-in for the game's copy of the ColorSuite camera effect (underscore curves made public): keeps values, draws nothing.
using UnityEngine;

public class ColorSuite : MonoBehaviour
{
    public float exposure { get; set; }
    public float saturation { get; set; } = 1f;
    public AnimationCurve _rCurve;
    public AnimationCurve _gCurve;
    public AnimationCurve _bCurve;
    public AnimationCurve _cCurve;
}
