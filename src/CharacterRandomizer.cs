/*
 * Randomizes a character model's visible parts and skin texture. The GardeInfo overload dresses a
 * cop: it enables the flashlight, shows one random moustache for males, and applies a male or
 * female cop texture from NPCDatabase. The parameterless overload rolls a dude's glasses,
 * piercing, hair or hat and large eyes, then applies a dude texture. Parts are found by name
 * substring among the direct children of the first child's first child, so the prefab hierarchy
 * must keep that layout.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterRandomizer : MonoBehaviour
{
    public CharacterType characterType;

    [HideInInspector]
    public CharacterAnimator chanim;

    public enum CharacterType
    {
        Cop,
        Dude
    }

    public void RandomizeAppearance(GardeInfo info)
    {
        SetFlashlight(true);
        if(info.gender == Gender.Male){
            SetMustaches();
            SetSkin(NPCDatabase.Instance.CopsMaleTextures);
        }
        else{
            SetSkin(NPCDatabase.Instance.CopsFemaleTextures);
        }
    }

    public void RandomizeAppearance()
    {
        // Glasses show with a 30% chance and the piercing with 50%. SetItem toggles only the first
        // child whose name matches.
        SetItem("Glasses", (Random.value < 0.3f));
        SetItem("Piercing", (Random.value < 0.5f));
        SetDudeHair();
        SetDudeEyes(Random.value > 0.5f);
        SetSkin(NPCDatabase.Instance.DudesTextures);
    }

    /// <summary>
    /// Collects matching direct children in hierarchy order; an empty array means nothing matched.
    /// </summary>
    Transform[] GetTheseTransforms (Transform theParent, string nameContains)
    {
        List<Transform> temp = new List<Transform>();
        for (int i = 0; i < theParent.childCount; i++)
        {
            if (theParent.GetChild(i).name.Contains(nameContains))
                temp.Add(theParent.GetChild(i));
        }
         Transform[] tempTArray = new Transform[temp.Count];
        for (int i = 0; i < temp.Count; i++)
        {
            tempTArray[i] = temp[i];
        }
        return tempTArray;
    }

    /// <summary>
    /// Returns the first direct child whose name contains the text, or null.
    /// </summary>
    Transform GetThisTransform(Transform theParent, string nameContains)
    {
        for (int i = 0; i < theParent.childCount; i++)
        {
            if (theParent.GetChild(i).name.Contains(nameContains))
                return theParent.GetChild(i);
         }
        return null;
    }

    void SetFlashlight(bool hasFlashlight)
    {
        Transform theFlashlight = Utilities.FindInChildren(transform, "Flashlight");

        if (hasFlashlight)
        {
            theFlashlight.gameObject.SetActive(true);
        }
        else
        {
            theFlashlight.gameObject.SetActive(false);
        }
    }

    void SetItem (string theItem,bool hasIt )
    {
        Transform[] bones = GetTheseTransforms(transform.GetChild(0).GetChild(0), theItem);

        if (hasIt)
        {
            bones[0].GetComponent<SkinnedMeshRenderer>().enabled = true;
        }
        else
        {
            bones[0].GetComponent<SkinnedMeshRenderer>().enabled = false;
        }
    }

    void SetDudeHair()
    {
        float rnd = Random.value;
        // One roll, three outcomes: below 0.3 shows neither hair nor hat (30%), 0.3 to 0.6 shows
        // hair only (30%), and 0.6 or more shows the hat only (40%).
        if(rnd < .3f)
        {
            Transform theHair = GetThisTransform(transform.GetChild(0).GetChild(0), "Hair");
            theHair.GetComponent<SkinnedMeshRenderer>().enabled = false;

            Transform theHat = GetThisTransform(transform.GetChild(0).GetChild(0), "Hat");
            theHat.GetComponent<SkinnedMeshRenderer>().enabled = false;
        }
        else if(rnd< .6f)
        {
            Transform theHair = GetThisTransform(transform.GetChild(0).GetChild(0), "Hair");
            theHair.GetComponent<SkinnedMeshRenderer>().enabled = true;

            Transform theHat = GetThisTransform(transform.GetChild(0).GetChild(0), "Hat");
            theHat.GetComponent<SkinnedMeshRenderer>().enabled = false;
        }
        else
        {
            Transform theHair = GetThisTransform(transform.GetChild(0).GetChild(0), "Hair");
            theHair.GetComponent<SkinnedMeshRenderer>().enabled = false;

            Transform theHat = GetThisTransform(transform.GetChild(0).GetChild(0), "Hat");
            theHat.GetComponent<SkinnedMeshRenderer>().enabled = true;
        }

    }

    void SetMustaches()
    {
        Transform[] allTheMustaches = GetTheseTransforms(transform.GetChild(0).GetChild(0), "Moustache");

        // The int Random.Range excludes its upper bound, so with 3 moustaches the pick is 0, 1 or
        // 2, and only that one stays enabled.
        int mustach = Random.Range(0, allTheMustaches.Length);
        for (int i = 0; i < allTheMustaches.Length; i++)
        {
            if(i != mustach)
                allTheMustaches[i].GetComponent<SkinnedMeshRenderer>().enabled = false;
            else
                allTheMustaches[i].GetComponent<SkinnedMeshRenderer>().enabled = true;
        }

    }

    void SetSkin(Texture[] sourceSkins)
    {
        // One texture index is drawn and shared by every active skinned mesh, so all parts of the
        // character match.
        int skinID = Random.Range(0, sourceSkins.Length);

        SkinnedMeshRenderer[] meshes = GetComponentsInChildren<SkinnedMeshRenderer>();

        foreach(SkinnedMeshRenderer mesh in meshes)
        {
            // Renderer.material gives this renderer its own material instance, so the texture
            // change does not reach other characters that share the asset.
            mesh.material.SetTexture("_MainTex", sourceSkins[skinID]);
        }
    }

    void SetDudeEyes(bool hasBigEyes)
    {
        // Every child with "Large" in its name is toggled together.
        Transform[] eyes = GetTheseTransforms(transform.GetChild(0).GetChild(0), "Large");

        if (!hasBigEyes)
        {
            foreach (Transform eye in eyes)
            {
                eye.GetComponent<SkinnedMeshRenderer>().enabled = false;
            }
        }
        else
        {
            foreach (Transform eye in eyes)
            {
                eye.GetComponent<SkinnedMeshRenderer>().enabled = true;
            }
        }
    }
}
