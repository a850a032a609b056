/*
 * Drives a computer-controlled ball that rolls toward the nearest tagged object, absorbs it on
 * contact and grows. Start gathers the children of SmallObjects and parentObj into two target
 * lists. FixedUpdate steers toward target and picks a new one, from the first list and then the
 * second, whenever the target is gone or untagged. OnCollisionEnter compares ballpower with
 * per-tag thresholds and with the player's static power. It calls DestroyFun to score, grow and
 * untag the absorbed object, or DestroyAiBall to stall the ball through the ReLife coroutine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class SimpleAi4 : MonoBehaviour {
	
	bool isreached=false;
	public float speed;
	private Vector3 move;


	public Transform target;
	/// <summary>
	/// Absorption strength checked against the tag thresholds and against the player's power; it
	/// starts at 1 and only grows.
	/// </summary>
	float ballpower=1;
	Rigidbody m_Rigidbody;
	public Text playerpointsText;
	public Text AiballPower;
	float PlayerPoints=0;

	/// <summary>
	/// Static, so it can be read without an instance; Start resets it and DestroyFun keeps it equal
	/// to the whole-number part of PlayerPoints.
	/// </summary>
	public static float AiScore4 = 0;
	public GameObject parentObj;
	List<GameObject> AllObjects = new List<GameObject>();
	public GameObject SmallObjects;
	List<GameObject> Flowers = new List<GameObject>();

	/// <summary>
	/// While true, OnCollisionEnter ignores every contact; ReLife holds it for the six-second pause
	/// after the ball is beaten.
	/// </summary>
	bool inActive = false;

	public GameObject BlastParticles;

	Transform oldTarget;

	bool blinking = true;

	// Use this for initialization
	void Start () {
			AiScore4 = PlayerPoints = 0;

		inActive = false;
		// for eluments below building
		int totalChilds = SmallObjects.transform.childCount;
		// Flowers is the preferred target list; DestroyFun removes each absorbed object from it.
		for (var i = 0; i < totalChilds; i++) {
			Flowers.Add (SmallObjects.transform.GetChild (i).gameObject);
		}

		int totalObjects = parentObj.transform.childCount;
		for (var i = 0; i < totalObjects; i++) {
			AllObjects.Add (parentObj.transform.GetChild (i).gameObject);
		}
		isreached = false;
		ballpower = 1;
		m_Rigidbody = GetComponent<Rigidbody>();
		target = GetClosestEnemy (Flowers);
		oldTarget = target;

		if(target == oldTarget)
			target = GetClosestEnemy (Flowers);
		find = false;
	}


	void FixedUpdate() {
		// An absorbed object still exists but is tagged Untagged, so the tag test is what moves
		// the ball on to a new target.
		if (target == null || target.gameObject.tag == "Untagged") {
			if (!find) {
				target = GetClosestEnemy(Flowers);
				// Falls back to the full object list only when no tagged object remains in
				// Flowers.
				if(target == null)
					target = GetClosestEnemy (AllObjects);
				find = true;
			} else {
				target = GetClosestEnemy(Flowers);
				if(target == null)
					target = GetClosestEnemy (AllObjects);
			}
		} else {
			// Normalised so the ball moves at exactly speed whatever the distance; ReLife sets
			// speed to 0, which halts it.
			Vector3 newvelocity = (target.transform.position - transform.position).normalized;
			m_Rigidbody.velocity = newvelocity * speed;
			transform.LookAt(target, Vector3.up);
		}
	}

	bool find;
	Transform GetClosestEnemy ( List<GameObject> enemies ) {
		Transform tMin = null;
		float minDist = Mathf.Infinity;
		Vector3 currentPos = transform.position;
		foreach ( var t in enemies )
		{	
			if(t.gameObject != null) {
				// Squared distance ranks candidates the same as true distance without a square
				// root.
				float dist = (t.transform.position - currentPos).sqrMagnitude;
				// Absorbed objects are skipped, so an empty or fully untagged list returns null.
				if (dist < minDist && t.gameObject.tag != "Untagged") {
					if (t.gameObject.tag == "Untagged") {
						GetClosestEnemy (Flowers);
						print("Untaggeddddd");
					} else {
						minDist = dist;
						tMin = t.transform;
						find = false;
					}
				}
			}
		}
		return tMin;
	}


	/// <summary>
	/// Buildings score scaleVal + 10 and other objects scaleVal + 1, so a small object at 0.08 adds
	/// 1.08 points; the label and AiScore4 show the truncated total.
	/// </summary>
	void DestroyFun(GameObject g, float scaleVal) {
		Flowers.Remove (g.gameObject);

		m_Rigidbody.mass += scaleVal;
		// Rigidody false
		Destroy (g.GetComponent<Rigidbody> ());
		if (g.gameObject.tag == "small_buildings" || g.gameObject.tag == "medium_building" || g.gameObject.tag == "large_buildings") {
			PlayerPoints += scaleVal + 10;
			playerpointsText.text = string.Empty + (int)PlayerPoints;
			AiScore4 = (int)PlayerPoints;
		} else {
			PlayerPoints += scaleVal + 1;
			playerpointsText.text = string.Empty + (int)PlayerPoints;
			AiScore4 = (int)PlayerPoints;
		}

		// Untagging makes GetClosestEnemy skip g and FixedUpdate retarget. The ball grows by
		// scaleVal on each axis, so ten small objects add 0.8 to its scale.
		g.gameObject.tag = "Untagged";
		// collider false
		g.gameObject.GetComponent<Collider> ().enabled = false;
		// remove parent
		g.transform.parent = null;
		// Ball size increase
		transform.localScale = new Vector3 (transform.localScale.x + scaleVal, transform.localScale.y + scaleVal, transform.localScale.z + scaleVal);
		g.SetActive (false);
	}

	void DestroyBall() {
		int totalCount = UnityStandardAssets.Vehicles.Ball.Ball.SelectedBall.transform.childCount;
		Debug.LogError ("Caught : " + totalCount);
		// Runs from the last child down because unparenting removes a child and shifts the indices
		// of those after it.
		for (var i = totalCount - 1; i >= 0; i--) {
			UnityStandardAssets.Vehicles.Ball.Ball.SelectedBall.transform.GetChild (i).gameObject.AddComponent <Rigidbody>();
			UnityStandardAssets.Vehicles.Ball.Ball.SelectedBall.transform.GetChild (i).gameObject.GetComponent<Collider> ().enabled = true;
			UnityStandardAssets.Vehicles.Ball.Ball.SelectedBall.transform.GetChild (i).transform.parent = null;
		}
	}

	void DestroyAiBall() {
		int count = transform.childCount;
		print ("Total Childs : " + count);

		// The blast effect is spawned at the ball and passed to ReLife, which destroys it after
		// one second.
		GameObject blastparti = Instantiate (BlastParticles, transform.position, Quaternion.identity);
		blinking = true;

		StartCoroutine (ReLife (blastparti));
	}



	/// <summary>
	/// Toggles the renderer every quarter second while blinking is true; the first pass hides the
	/// mesh because _myState starts true.
	/// </summary>
	IEnumerator Blink() {
		MeshRenderer _myRend = GetComponent<MeshRenderer> ();
		bool _myState = true;
		while(blinking) {
			_myState = !_myState;
			_myRend.enabled = _myState;

			yield return new WaitForSeconds (0.25f);
		}

	}


	/// <summary>
	/// Halts the ball and ignores collisions for six seconds in total, then resumes at speed 6
	/// whatever speed was before.
	/// </summary>
	IEnumerator ReLife(GameObject blastparti) {
		inActive = true;
		speed = 0;
		yield return new WaitForSeconds(1);

		Destroy (blastparti.gameObject);

		yield return new WaitForSeconds(5);
		blinking = false;
		speed = 6;
		inActive = false;
	}

	// including losed with the player
	public Text killText;


	IEnumerator hidekillText() {
		yield return new WaitForSeconds (1);
		killText.text = string.Empty;

	}

	void OnCollisionEnter(Collision other) {
		if (!inActive) {
			if (other.gameObject.tag == "Player") {
				// The AI loses only when the player's power is strictly greater; with equal power
				// the player is reset instead.
				if(UnityStandardAssets.Vehicles.Ball.Ball.ballpower > ballpower) {

					DestroyAiBall ();
					FindObjectOfType<GamePlayScript> ().ResetPos4 ();
					killText.text = "你刚刚击败了 " + GamePlayScript.fourthname;
					StartCoroutine (hidekillText ());
				} else {
					killText.text = "你刚刚被击败了 " + GamePlayScript.fourthname;
					StartCoroutine (hidekillText ());
					FindObjectOfType<GamePlayScript> ().ResetPlayerPosition ();
				}
			}

			// 0.8 cylider, cone, can
			if (other.gameObject.tag == "smallobjects" || other.gameObject.tag == "item2") {
				DestroyFun (other.gameObject, 0.08f);
				ballpower += 0.07f;
				target = GetClosestEnemy (Flowers);
			}
			// police car
			if (ballpower >= 2.3f && other.gameObject.tag == "car") {
				DestroyFun (other.gameObject, 0.1f);
				ballpower += 0.04f;
				target = GetClosestEnemy (AllObjects);
			}
			// small building 5 
			if (ballpower >= 8 && other.gameObject.tag == "small_buildings") {
				// The target is picked before this building is untagged, so it can be chosen
				// again; FixedUpdate replaces it on the next physics step.
				target = GetClosestEnemy (AllObjects);
				DestroyFun (other.gameObject, 0.14f);
				ballpower += 0.08f;
			}

			// medium buildings
			if (other.gameObject.tag == "medium_building" && ballpower >= 11) {
				target = GetClosestEnemy (AllObjects);
				DestroyFun (other.gameObject, 0.16f);
				ballpower += 0.07f;
			}

			// large buildings
			if (ballpower >= 20 && other.gameObject.tag == "large_buildings") {
				target = GetClosestEnemy (AllObjects);
				DestroyFun (other.gameObject, 0.13f);
				ballpower += 0.07f;
			}
			AiballPower.text = string.Empty + ballpower;
		}
	}
}
