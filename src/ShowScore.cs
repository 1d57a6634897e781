using TMPro;
using UnityEngine;

public class ShowScore : MonoBehaviour 
{
	private TextMeshProUGUI scoreTxt;


	// Use this for initialization
	void Start () 
	{
		scoreTxt = GetComponent<TextMeshProUGUI>();
		if (!GameSystemScript.Instance.ArcadeMode )
		{
			transform.parent.parent.gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		scoreTxt.text = string.Empty + GameSystemScript.Instance.arcadeScore;
	}
}
