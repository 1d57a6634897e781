/*
 * Serializable record pairing a name with a texture sprite, an icon and an object.
 */
using System;
using UnityEngine;

[Serializable]
public class IconAndObject
{
    public String Name;
    public Sprite Texture;
    public Sprite Icon;
    public GameObject Object;
}
