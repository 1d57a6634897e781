/*
 * Serializable colour-grading settings: per-state filter colours, intensities and exposures, plus
 * saturation, per-channel curves and a background colour.
 */
using System;
using UnityEngine;

[Serializable]
public class DayNightShaderValue 
{
    public Color DayFilter;
    public float DayFilterIntensity;
    public Color NightFilter;
    public float NightFilterIntensity;
    public Color AlarmFilter;
    public float AlarmFilterIntensity;
    public float DayExposure;
    public float NightExposure;
}
[Serializable]
public class BaseShaderValue
{
    public float Saturation;
    /// <summary>
    /// Each curve defaults to the identity line from (0,0) to (1,1), mapping every input to itself.
    /// </summary>
    public AnimationCurve Red = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    public AnimationCurve Green = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    public AnimationCurve Blur = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    public AnimationCurve Combined = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    public Color background;
}
