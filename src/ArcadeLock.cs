using UnityEngine;

public class ArcadeLock : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
		if (GuidanceManager.Instance.TutorialsDone != string.Empty)
		{
			gameObject.SetActive(false);
		}
	}
}
