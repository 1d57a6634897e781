/*
 * Lets a VR hand drag a UI Slider. The child SimpleButton's press starts following and its release
 * stops it. While following, the hand's x in this transform's local space sets the value.
 */
using UnityEngine;
using UnityEngine.UI;
using NewtonVR;

public class SimpleSlider : MonoBehaviour
{
	private Slider _slider;
	private RectTransform _fillArea;
	private SimpleButton _button;

	private float _range;
	private Vector3 _origin;
	private bool _following;

	// Use this for initialization
	void Start ()
	{
	    _slider = GetComponent<Slider>();
	    _fillArea = transform.Find("Fill Area").GetComponent<RectTransform>();
        _button = GetComponentInChildren<SimpleButton>();

	    // Example: width 200 with fill-area xMin -95 and xMax 85 gives a range of 190.
	    _range = GetComponent<RectTransform>().rect.width + _fillArea.rect.xMin + _fillArea.rect.xMax;

        _button.onPressed.AddListener(Follow);
        _button.onReleased.AddListener(UnFollow);
	}
	
	// Update is called once per frame
	void Update ()
	{
	    if (_following && _button.hand != null)
	    {
	        var pos = transform.InverseTransformPoint(_button.hand.transform.position);
            // Local x 0 maps to the middle: with range 200, x 50 gives 0.75, and anything beyond
            // ±100 clamps to 1 or 0.
            _slider.value = Mathf.Clamp(pos.x / _range + 0.5f, 0f, 1f);
	    }
	}

    void Follow()
    {
       _following = true;
    }

    void UnFollow()
    {
        _following = false;
    }
}
