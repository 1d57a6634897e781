/*
 * Drives an NPC that walks to a jail spot, turns to face it, and then shows queued text
 * announcements on a canvas, optionally with a pooled visual for each entry. A caller fills the
 * queue through SetAnnouncements. JailCellAction then starts PrepareToAnnounce, which waits for
 * the agent to settle and calls DisplayAnnounce for the first entry. Setup wires the child buttons
 * to NextAnnounce, which subclasses override to decide whether to show another entry or leave.
 * GoToEntrance removes the display before the base NPC walk-out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using DG.Tweening;

public class Announcer : NPC {

    public GameObject canvas;
    Canvas trueCanvas;
    public TextMeshProUGUI announceTextSolo;
    public TextMeshProUGUI announceTextWithVisuals;
    public GameObject[] visuals;
    protected GameObject _currentVisual;
    public Transform visualAnchor;
    /// <summary>
    /// Consumed front to back, since every DisplayAnnounce call dequeues one entry. Its length
    /// shrinks while announcementsCount keeps the size it had when set.
    /// </summary>
    public Queue<string> announcements = new Queue<string>();
    /// <summary>
    /// Position of the entry being shown; it also selects the visual prefab in visuals.
    /// </summary>
    protected int announcementIndex = 0;
    protected int announcementsCount;
    /// <summary>
    /// Seconds since the last re-orientation toward the jail spot; Update resets it to 0 each time
    /// it turns the NPC.
    /// </summary>
    float timeBeforeReplacing = 0;
    /// <summary>
    /// Set while announcing; while it is null, Update does no facing correction.
    /// </summary>
    Transform currentJailSpot;
    public Button doneButton;
    /// <summary>
    /// The running text-reveal tween, kept so that a new announcement can finish it before
    /// replacing the text.
    /// </summary>
    protected Tween doText;

    public override void Initialize()
    {
        base.Initialize();
    }

    public override void Setup(){
        base.Setup();
        announcementIndex = 0;
        announcementsCount = 0;
        canvas.SetActive(false);

        trueCanvas = canvas.GetComponent<Canvas>();

        // Passing true includes inactive buttons, so buttons hidden at setup time are wired too.
        // Listeners are removed first so that running Setup again does not make one click call
        // NextAnnounce twice. Buttons whose name contains "subact" keep their own handlers.
        Button[] buttons = GetComponentsInChildren<Button>(true);
        foreach (Button button in buttons)
        {
            if (!button.name.Contains("subact")){
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(NextAnnounce);
            }
        }
    }

    public override void ShutDown(){
        announcements.Clear();
    }

    public void SetAnnouncements(Queue<string> queue){
        announcements = queue;
        // Captured once here because Dequeue shrinks the queue as entries are shown; subclasses
        // compare announcementIndex against this original size.
        announcementsCount = announcements.Count;
    }

    protected override void Update(){
        base.Update();

        // The canvas camera is filled in from a camera under the current EventSystem, only while
        // the field is still empty and once an EventSystem exists.
        if(trueCanvas.worldCamera ==null && EventSystem.current != null)
            trueCanvas.worldCamera = EventSystem.current.GetComponentInChildren<Camera>();

        timeBeforeReplacing += Time.deltaTime;

        if(currentJailSpot != null){
            // For unit vectors the dot product is 1 only when they point exactly the same way, so
            // any leftover misalignment counts. The 3 second gate limits LookToDir to one start
            // per 3 seconds: a small drift noticed after 1 s waits until the timer passes 3 s.
            if(Vector3.Dot(transform.forward.normalized, currentJailSpot.forward.normalized)<1f && timeBeforeReplacing >3f){
                timeBeforeReplacing = 0;
                StartCoroutine(pathfinding.LookToDir(currentJailSpot));
            }
        }
    }

    public override void JailCellAction(Transform jailSpot){
        StartCoroutine(PrepareToAnnounce(jailSpot));
    }


    public IEnumerator PrepareToAnnounce(Transform jailSpot){
        currentJailSpot = jailSpot;
        pathfinding.GoTo(jailSpot.position);
        pathfinding.Stop();
        // Polls every frame until the agent has slowed below 0.1, so the NPC has settled before it
        // turns and shows text.
        while (pathfinding.agent.velocity.magnitude > 0.1f)
        {
            yield return null;
        }
        StartCoroutine(pathfinding.LookToDir(jailSpot));
        DisplayAnnounce();
    }

    public virtual void NextAnnounce (){

    }

    protected virtual void DisplayAnnounce(){
        if(!canvas.activeInHierarchy)
            canvas.SetActive(true);

        // Completing the previous reveal jumps it to its end state before both text fields are
        // blanked for the new entry.
        if(doText != null)
        {
            doText.Complete();
            doText = null;
        }
        announceTextSolo.text = string.Empty;
        announceTextWithVisuals.text = string.Empty;

        // Chooses the layout. If the slot at announcementIndex holds a prefab, the text goes to
        // the with-visuals field and the prefab is spawned at visualAnchor; otherwise the solo
        // field is used. When visuals is non-empty it needs at least announcementIndex + 1 slots.
        if(visuals.Length>0 && visuals[announcementIndex] != null)
        {
            doText = GameTextManager.Instance.DisplayText(announcements.Dequeue(), announceTextWithVisuals, 1.5f);
            _currentVisual = PoolingManager.Create(visuals[announcementIndex], visualAnchor.position, visualAnchor.rotation, Clusters.UIElements, false);
            // Parented to the anchor so it stays with the canvas; ClearVisual later hands it back
            // to the same UIElements cluster.
            _currentVisual.transform.SetParent(visualAnchor);
        }
        else
        {
            doText = GameTextManager.Instance.DisplayText(announcements.Dequeue(), announceTextSolo, 1.5f);
        }
    }

    protected virtual void ClearVisual()
    {
        // Makes repeated calls harmless: once the visual has been released the field is null and
        // nothing happens.
        if (_currentVisual == null)
            return;
        PoolingManager.Delete(_currentVisual, Clusters.UIElements);
        _currentVisual = null;
    }

    public override void GoToEntrance(){
        ClearVisual();
        canvas.SetActive(false);
        // Stops the facing correction in Update once the NPC leaves.
        currentJailSpot = null;
        base.GoToEntrance();
    }

}
