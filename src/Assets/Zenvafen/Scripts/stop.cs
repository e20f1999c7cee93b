/*
 * Moves the object by speed along local x each frame and snaps it back to (x, y, z) when its
 * collider is off or timecounter reaches -5.
 */
using UnityEngine;

public class stop : MonoBehaviour {	
	
	public float speed;
	public float timecounter;
	public float x;
	public float y;
	public float z;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		transform.Translate(speed,0,0);
		if(gameObject.collider.enabled == true){
			timecounter -= Time.deltaTime;			
		}
		
		if(gameObject.collider.enabled == false){
			timecounter = 0;
			transform.position = new Vector3(x,y,z);
		}
		if(timecounter <= -5f){
			transform.position = new Vector3(x,y,z);
			timecounter = 0;
		}
	}
}
