// Stand-in for the DrawingShader camera effect the game uses for day/night tint: keeps values, draws nothing.
using UnityEngine;

public class DrawingShader : MonoBehaviour
{
    public Color _Color;
    public float MixFilter;

    public void ApplyChange()
    {
    }
}
