/*
 * Draws a rope made of child DistanceJoint2D links as line strips and handles cutting it. Awake
 * adds one to the target Character's isHang count. Cutting acts only once: it frees each child
 * Rigidbody2D by disabling its joint and setting gravity scale 1, and takes one off isHang. When
 * isHang reaches zero it sets the animator State to 0, then plays a sound and invokes cutEven.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Rope2D : MonoBehaviour {

	public List<LineRenderer> renderers;
	public UnityEvent cutEven;
	public Material mat;
	public Transform target;
	DistanceJoint2D[] joints;

	List<Vector3> notes;

	private bool isCut;

    void Awake () {
        Character obj = target.GetComponent<Character> ();
        if (obj != null) {
            obj.isHang++;
        }
    }

    // Use this for initialization
    void Start () {
		joints = GetComponentsInChildren<DistanceJoint2D> ();
	}
    // Update is called once per frame
    void Update () {
		int renI = 0;

		notes = new List<Vector3> ();

		// A joint with no connected body, or a disabled one, closes the strip after itself; e.g.
		// five joints with joint 1 cut draw strips 0-1 and 2-4.
		for (int i = 0; i < joints.Length; i++) {
			notes.Add (joints[i].transform.position);

			if (joints[i].connectedBody == null || !joints[i].enabled) {
				if (renI + 1 >= renderers.Count) {
					renderers.Add (new GameObject ().AddComponent<LineRenderer> ());
					renderers[renI + 1].transform.SetParent (transform);
					renderers[renI + 1].material = mat;
					renderers[renI + 1].startWidth = renderers[renI + 1].endWidth = 0.1f;
				}

				renderers[renI].positionCount = notes.Count;
				renderers[renI].SetPositions (notes.ToArray ());
				notes = new List<Vector3> ();
				renI++;

			}
        }

		renderers[renI].positionCount = notes.Count;
		renderers[renI].SetPositions (notes.ToArray ());

	}

	public void Cutting () {
		if (isCut) { return;}
		isCut = true;
		var rigids=GetComponentsInChildren<Rigidbody2D>();

        for (int i = 0; i < rigids.Length; i++) {
			rigids[i].GetComponent<DistanceJoint2D>().enabled = false;
			rigids[i].gravityScale = 1;
		}
		
        Character obj = target.GetComponent<Character> ();
        if (obj != null) {
            obj.isHang--;
            if (obj.isHang == 0) {
                obj.GetComponent<Animator> ().SetInteger ("State", 0);
            }
        }
        SoundManager.Instance.PlaySound ("cut_rope", 1);
        cutEven.Invoke ();
		
	}
}
