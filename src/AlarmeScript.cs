using UnityEngine;

public class AlarmeScript : MonoBehaviour
{
	public float speed;
	Light _light;

	// Use this for initialization
	void Start()
	{
		_light = GetComponentInChildren<Light>();
		_light.gameObject.SetActive(false);
	}

	// Update is called once per frame
	void Update()
	{
		transform.Rotate(0, speed * Time.deltaTime, 0);
	}

	public void SetAlarme()
	{
		_light.gameObject.SetActive(true);
	}

	public void UnsetAlarme()
	{
		_light.gameObject.SetActive(false);
	}
}
