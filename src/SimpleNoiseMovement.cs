/*
 * While active, jitters the object around its Start local position by up to strengh times scale on
 * each axis. Because of ExecuteInEditMode, this also runs in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SimpleNoiseMovement : MonoBehaviour {
	
	public bool active;	
	
	private Vector3 _basePosition;
	
	public float scale = 1;
	public Vector3 strengh = Vector3.one;
	
	void Start(){
		_basePosition = transform.localPosition;	
	}	
	
	void Update () {
		if (active){			
			Vector3 rx = new Vector3(Random.Range(-strengh.x,strengh.x),Random.Range(-strengh.y,strengh.y),Random.Range(-strengh.z,strengh.z));			
			transform.localPosition = _basePosition + rx * scale;
		}
	}
}
