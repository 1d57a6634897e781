/*
 * Drives a horizontal panel that a tracked hand drags sideways and that eases back to its nearest
 * button when released past either end. RefreshUI must run first: it collects the panel's
 * children, records the leftmost and rightmost ones and passes itself to a ScrollingBar. Until
 * then bttns is null and Update does nothing. Hand triggers or StartDragMenu/EndDragMenu toggle
 * dragging. Update moves the panel by the hand's motion since the last frame, and LateUpdate
 * stores the hand position that the next Update compares against.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollingSnapScript : MonoBehaviour {

	private ScrollingBar scrollBar;
	private GameObject[] bttns;
	private GameObject theHand;

	private RectTransform buyUICanvasT;

	[HideInInspector]
	public RectTransform scrollingTransform;
	[HideInInspector]
	public RectTransform center;

	public float coefficientLerp;

	private float[] distances;

	private bool isDragging;

	private int closestBttnNb;

	private Vector3 previousHandPosition;

	[HideInInspector]
	public Transform clampMinButton;

	[HideInInspector]
	public Transform clampMaxButton;

	[HideInInspector]
	public Transform readAnchor;

	private void Update () {
		if (bttns != null) {
			for (int i = 0; i < bttns.Length; i++) {
				if (bttns [i] != null) {
					distances [i] = (center.transform.position - bttns [i].transform.position).magnitude;
				} else {
					// Empty slots get a large distance so they lose to any real button.
					distances [i] = 10000f;
				}
			}

			float minDistance = Mathf.Min (distances);

			// On equal distances the later index wins, since the loop keeps overwriting.
			for (int a = 0; a < bttns.Length; a++) {
				if (minDistance == distances [a]) {
					closestBttnNb = a;
				}
			}

			// Snap only when released and the panel has gone past an end: the leftmost button
			// right of the origin, or the rightmost button left of it. Inside that range the panel
			// stays where it was left.
			if (!isDragging && (clampMinButton.localPosition.x + scrollingTransform.localPosition.x > 0
			    || clampMaxButton.localPosition.x + scrollingTransform.localPosition.x < 0)) {
				LerpToBttn (bttns [closestBttnNb]);
			} else {
				if (theHand != null) {
					// Hand motion since the last frame, in this object's local space, doubled so
					// the panel moves faster than the hand.
					Vector3 delta = transform.InverseTransformPoint (theHand.transform.position) - transform.InverseTransformPoint (previousHandPosition);
					
					scrollingTransform.Translate (2f * delta.x, 0, 0);
				}
			}
		}
	}

	private void LateUpdate () {
		if (isDragging && theHand != null) {
			previousHandPosition = theHand.transform.position;
		}
	}

	private void LerpToBttn (GameObject ceBouton) {
		// Targets the negated button x so that button sits at the panel origin; with
		// coefficientLerp 10 and a 0.016 s frame, each frame closes 16% of the remaining gap.
		float newX = Mathf.Lerp (scrollingTransform.localPosition.x, -ceBouton.transform.localPosition.x, Time.deltaTime * coefficientLerp);
		Vector2 newPosition = new Vector2 (newX, scrollingTransform.anchoredPosition.y);
		
		scrollingTransform.anchoredPosition = newPosition;
	}

	public void StartDragMenu () {
		isDragging = true;
	}

	public void EndDragMenu () {
		isDragging = false;
	}

	private void OnTriggerEnter (Collider other) {
		if (other.gameObject.CompareTag ("Hand")) {
			isDragging = true;
			theHand = other.gameObject;
			previousHandPosition = theHand.transform.position;
		}
	}

	private void OnTriggerExit (Collider other) {
		if (other.gameObject.CompareTag ("Hand")) {
			isDragging = false;
			theHand = null;
		}
	}

	public void RefreshUI () {
		scrollingTransform = transform.Find("ScrollingPanel").GetComponent<RectTransform>();
		readAnchor = scrollingTransform.GetChild (0);
		center = GetComponent<RectTransform> ();

		bttns = new GameObject[scrollingTransform.childCount];
		for (int i = 0; i < bttns.Length; i++) {
			GameObject element = scrollingTransform.GetChild (i).gameObject;
			// Inactive children and the anchor stay null, so indexes keep matching child indexes.
			if (element.activeSelf && element.transform.name != "AnchorCenter") {
				bttns [i] = element;
			}
		}

		distances = new float[bttns.Length];
		float xMax = float.NegativeInfinity;
		float xMin = float.PositiveInfinity;

		for (int i = 0; i < bttns.Length; i++) {
			if (bttns [i] != null) {

				if (bttns [i].transform.localPosition.x < xMin) {
					xMin = bttns [i].transform.localPosition.x;
					clampMinButton = bttns [i].transform;
				}

				if (bttns [i].transform.localPosition.x > xMax) {
					
					xMax = bttns [i].transform.localPosition.x;
					clampMaxButton = bttns [i].transform;
				}

			}
		}
		
		scrollBar = GetComponentInChildren<ScrollingBar> ();
		scrollBar.Initialize (this);
	}
}
