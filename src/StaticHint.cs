/*
 * Keeps a hint floating at a linked interactable and facing away from the main camera, shown or
 * hidden with a scale tween depending on whether the item is held. Start caches the camera,
 * children and animators. Update picks visibility each frame and setActive applies it, pausing the
 * animators and scaling the children.
 */
using NewtonVR;
using UnityEngine;
using DG.Tweening;

public class StaticHint : MonoBehaviour {
    public bool activeOnAttach;
    public NVRInteractableItem linkedObj;

    public bool permaDeath = false;

    private Transform head;
    private Transform[] children;
    private Animator[] anims;
    private bool active = false;
    private bool dead = false;
    public Vector3 lookDirScale = Vector3.one;

    void Start () {
		this.anims = this.GetComponentsInChildren<Animator>();

        this.head = Camera.main.transform;
        this.children = new Transform[this.transform.childCount];
        for (int i = 0; i < this.children.Length; ++i)
        {
            this.children[i] = this.transform.GetChild(i);
        }
        // ReferenceEquals bypasses Unity's null override, so only an unassigned field disables the
        // hint; the flag never changes afterwards.
        if (!ReferenceEquals(this.linkedObj, null))
        {
            this.active = true;
        } else
        {
            this.active = false;
        }
	}
	
	void Update () {
        if (!this.active)
            return;

        if (!this.linkedObj.gameObject.activeSelf)
        {
            this.setActive(false);
            return;
        }

        if (this.linkedObj.IsAttached)
            this.setActive(this.activeOnAttach);
        else
            this.setActive(!this.activeOnAttach);

        if (this.active)
        {
            Vector3 dir = this.transform.position - this.head.position;
            // lookDirScale weights each axis; for example, (1,0,1) drops the height difference so
            // the hint only turns about the vertical.
            dir = new Vector3(dir.x * this.lookDirScale.x, dir.y * this.lookDirScale.y, dir.z * this.lookDirScale.z);
            Quaternion rot = Quaternion.LookRotation(dir.normalized, Vector3.up);
            this.transform.rotation = Quaternion.Lerp(this.transform.rotation, rot, Time.deltaTime * 10f);
            this.transform.position = Vector3.Lerp(this.transform.position, this.linkedObj.transform.position, Time.deltaTime * 10f);
        }
	}

    void setActive(bool state)
    {
        foreach (Animator anim in this.anims)
        {
            anim.speed = state ? 1 : 0;
        }
        // dead marks the scaled-down state, so tweens start once per change rather than every
        // frame; with permaDeath a hidden hint never grows back.
        if (this.dead && state && !this.permaDeath)
        {
            foreach (Transform child in this.children)
            {
                child.DOScale(Vector3.one, 0.5f);
            }
            this.dead = false;
        }
        if (!this.dead && !state)
        {
            foreach (Transform child in this.children)
            {
                child.DOScale(Vector3.zero, 0.5f);
            }
            this.dead = true;
        }
    }
}
