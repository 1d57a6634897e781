/*
 * Fades an Image toward color while Switch is called each physics step, and back to the starting
 * color otherwise. _time moves by 3 × deltaTime, so a full fade takes about 1/3 s. Clearing the
 * flag every step means a single Switch call only nudges it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Color = UnityEngine.Color;

public class UIColorSwitch : MonoBehaviour {
    public Color color;
    public Color BaseColor {
        get;
        set;
    }

    private Image _img;
    private float _time;
    private bool _switching;

    // Use this for initialization
    void Start() {
        _img = GetComponent<Image>();
        BaseColor = _img.color;
    }

    void FixedUpdate() {
        _time = _switching ? _time + Time.deltaTime * 3 : _time - Time.deltaTime * 3;
        _time = Math.Min(1, Math.Max(0, _time));

        _img.color = Color.Lerp(BaseColor, color, _time);

        _switching = false;
    }

    public void Switch() {
        _switching = true;
    }
}
