/*
 * Turns left-button drags into rope cuts while the game state is Play. A press moves this object
 * to the pointer, clears its trail and restarts the point list. While held, each move of at least
 * cflen adds a point to the drawn line and casts a ray back to the previous point. Releasing sets
 * the trail time to 0, and the original time returns once the button has been held more than 0.05
 * s.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RopeCutter : MonoBehaviour {

	[SerializeField]
	public GameObject cutFX;

	bool cutting;
	float lastCutTime;
	float trailRendTime;
	float dragEndTime;

	TrailRenderer trailRend;

	private Vector3 prepoint;

    public LineRenderer linedraw;
	Vector3[] dpl = new Vector3[] { Vector3.zero, Vector3.zero };
	List<Vector3> listpoint = new List<Vector3> ();
	public float cflen = .2f;
	void Start () {
		trailRend = GetComponent<TrailRenderer> ();
		trailRendTime = trailRend.time;
	}    
	void Update () {

	    if (GameManager.Instance.playState != GamePlayState.Play) {return;}

		if (Input.GetMouseButtonDown (0)) {
			Vector3 worldPos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			worldPos.z = -1;
			prepoint = worldPos;
			// Disabling the trail during the move and then clearing it keeps a streak from being
			// drawn from the old position to the press point.
			trailRend.enabled = false;
			transform.position = worldPos;
			trailRend.Clear ();
			trailRend.enabled = true;
            

            if (linedraw != null){
				linedraw.positionCount=2;
				linedraw.SetPositions(dpl);
			}
			listpoint.Clear ();
			listpoint.Add (prepoint);
		} else if (Input.GetMouseButton (0)) {
			Vector3 worldPos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			worldPos.z = -1;
			transform.position = worldPos;
			cutting = true;
			float len = Vector3.Distance (worldPos, prepoint);
			if (len >= cflen) {
				listpoint.Add (worldPos);
             
				if (linedraw != null) {
					linedraw.positionCount = listpoint.Count;
					linedraw.SetPositions (listpoint.ToArray ());
				}

				var check = Physics2D.RaycastAll (worldPos, prepoint - worldPos, len);
				prepoint =worldPos;
				if (check != null) {
					for (int i = 0; i < check.Length; i++) {
						if (!check[i]) { continue;}
						// Only colliders tagged rope2D whose name contains Point are cut; the
						// parent Rope2D.Cutting then frees the whole rope.
						if (check[i].collider.gameObject.name.Contains ("Point") && cutting && check[i].collider.CompareTag ("rope2D")) {
							check[i].collider.GetComponent<DistanceJoint2D> ().enabled = false;
							check[i].collider.isTrigger = true;
							check[i].collider.GetComponentInParent<Rope2D> ().Cutting ();
							if (cutFX) {
								Destroy (Instantiate (cutFX, check[i].collider.transform.position, Quaternion.identity), 1);
							}
							lastCutTime = Time.time;
						}
					}
				}
			}

			if (Time.time > dragEndTime + 0.05f)
				trailRend.time = trailRendTime;

		} else {
			cutting = false;
			trailRend.time = 0;
			dragEndTime = Time.time;
		}
	}

private void OnTriggerExit2D (Collider2D col) { }
}
