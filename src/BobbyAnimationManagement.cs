/*
 * Chooses the animator trigger for a menu character each frame, and fires it only when the chosen
 * state differs from the stored one, so an animation isn't restarted every frame. Talk applies
 * when the save directory holds five or more files. Otherwise the character shows Fear while any
 * LoadWithPion object is within 0.2 units, then Happy while held, and Idle otherwise.
 */
using Newtonsoft.Json;
using NewtonVR;
using System.IO;
using UnityEngine;
using UnityToolbag;

public class BobbyAnimationManagement : MenuObject
{
    Animator anim;
    BobbyState state;
    LoadWithPion[] prisons;
	// Use this for initialization
	public override void Start ()
    {
        base.Start();
        anim = GetComponentInChildren<Animator>();
        // Collected once in Start, so LoadWithPion objects created later are never checked.
        prisons = FindObjectsOfType<LoadWithPion>();
        state = BobbyState.Idle;
	}

    // Update is called once per frame
    public override void Update ()
    {
        base.Update();
        // The count includes every file in that folder.
        if (Directory.GetFiles(StandardPaths.saveDataDirectory).Length >= 5)
        {
            if (state != BobbyState.Talk)
            {
                anim.SetTrigger("Talk");
                state = BobbyState.Talk;
            }
        }
        else
        {
            if(prisons != null)
            {
                foreach (LoadWithPion prison in prisons)
                {
                    if(Vector3.Distance(prison.transform.position, transform.position) < 0.2f)
                    {
                        if(state != BobbyState.Fear)
                        {
                            anim.SetTrigger("Fear");
                            state = BobbyState.Fear;
                        }
                        // Returning here keeps the held and idle checks below from overriding
                        // Fear.
                        return;
                    }
                }
            }

            if (!_obj.IsAttached)
            {
                if(state != BobbyState.Idle)
                {
                    anim.SetTrigger("Idle");
                    state = BobbyState.Idle;
                }
            }
            else
            {
                if (_obj.IsAttached)
                {
                    if (state != BobbyState.Happy)
                    {
                        anim.SetTrigger("Happy");
                        state = BobbyState.Happy;
                    }
                }
            }
        }        
    }
}
