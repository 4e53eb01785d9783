/*
 * Drives a vehicle forward at a fixed speed while it turns toward waypoint i, a child of
 * waypoints, and spins its four wheels. Touching a "way" trigger hides that marker and moves on to
 * the next one. After the last marker, i wraps to 0 and the markers are shown again.
 */
using UnityEngine;

public class Traffic : MonoBehaviour
{

	public float speed;
	private float rotation_speed = 1500;
	public Transform waypoints;
	public int i;
	public float wheel_rotation_speed;
	public Transform[] wheels;
	private bool flag;
		static int count = 0;
    void Start()
    {
        print("waypoints childs count Traffic " + waypoints.childCount);
        i = 0;
    }

    // Update is called once per frame
	void Update()
	{
		
		transform.Translate(Vector3.forward  * Time.deltaTime * speed);
		float step = 2f * Time.deltaTime;
		Vector3 targetDir = waypoints.GetChild(i).position - transform.position;
		// A step of 2 radians per second limits how fast it can turn, so at 50 fps it turns at
		// most about 0.04 radians per frame.
		Vector3 newDir = Vector3.RotateTowards(transform.forward, targetDir, step, 100f);
		transform.rotation = Quaternion.LookRotation (newDir);
		wheels[0].transform.Rotate(speed * wheel_rotation_speed * Time.deltaTime, 0, 0);
		wheels[1].transform.Rotate(speed*wheel_rotation_speed*Time.deltaTime, 0, 0);
		wheels[2].transform.Rotate(speed*wheel_rotation_speed*Time.deltaTime, 0, 0);
		wheels[3].transform.Rotate(speed*wheel_rotation_speed*Time.deltaTime, 0, 0);
		
	}
	void OnTriggerEnter(Collider col){
		if(col.gameObject.tag=="way"){
			
			i++;
			print ("traffic "+i);
			
			col.gameObject.SetActive(false);
			if(waypoints.childCount==i){
				
				i=0;
				waypoints.GetChild(0).gameObject.SetActive(true);
				Invoke("active" ,3);
			}
		}
	}
	void active(){
		foreach (Transform child in waypoints.GetComponentInChildren<Transform>()) {
			child.gameObject.SetActive(true);
		}
	}
}
