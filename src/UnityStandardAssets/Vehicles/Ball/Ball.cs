/*
 * Handles the player's ball: it activates the ball model chosen in saved preferences, counts down
 * the match clock and absorbs objects it touches. Growth is applied to SelectedBall, so Awake must
 * have run before any DestroyFun call. OnCollisionEnter checks the static ballpower against
 * per-tag thresholds and calls DestroyFun. DestroyFun scores, untags and hides the object, grows
 * SelectedBall and moves pivotTrans up and back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

namespace UnityStandardAssets.Vehicles.Ball
{
	public class Ball : MonoBehaviour
	{
		private Rigidbody m_Rigidbody;
		public Transform pivotTrans;

		/// <summary>
		/// Static and reset to 1 in Start; SimpleAi4 compares its own power with this value when
		/// the two balls collide.
		/// </summary>
		public static float ballpower;
		public float speed;

		public Text playerpointsText;
		public Text powerText;
		float PlayerPoints=0;
		public static int totalPlayerPoints=0;


		public GameObject[] Balls;
		public static GameObject SelectedBall;


		public Camera mainCam;

		public float totalTime;
		public Text timeText;
		/// <summary>
		/// The cast applies before the division, so 125.7 gives 2 minutes and 5 seconds, shown as
		/// "2 : 05".
		/// </summary>
		string ToMinuteSeconds(float time)
		{ 
			int minutes = (int)time / 60 ; 
			int seconds = (int)time - 60 * minutes; 
			if (seconds < 10) { 
				return minutes + " : " + "0" + seconds;
			} 
			return minutes + " : " + seconds;
		}


		public GameObject direction;
		public GameObject UpdateText;
		public GameObject parentOfText;


		public GameObject emptyObj;

		bool isGround = false;

		private Transform cam;                  // A reference to the main camera in the scenes transform
		private Vector3 camForward;
		private Vector3 screenPos;
		private Vector2 onScreenPos;
		private float max;        
		private RectTransform arrowRect;
		private Vector3 move;
		private int horizontal;
		private int vertical;

		void Awake() {
			// The stored value is 1-based, so it must lie between 1 and the length of Balls; an
			// unset key reads as 0 and gives index -1.
			int ballIndex = PlayerPrefs.GetInt ("Ball");
			ballIndex = ballIndex - 1;
			SelectedBall = Balls [ballIndex];
			SelectedBall.SetActive (true);

			isGround = false;

			if (Camera.main != null) {
				cam = Camera.main.transform;
			} 
		}

		void Start() {
	
			m_Rigidbody = GetComponent<Rigidbody>();

			ballpower = 1;
			PlayerPoints = totalPlayerPoints = 0 ;
		}

		Vector3 moveDirection = Vector3.zero;


		Vector2 touchOrigin = -Vector2.one; //Used to store location of screen touch origin for mobile controls.
	

		// Update is called once per frame
		void Update () {
			// The clock runs only after the game has started and stops once it reaches zero or
			// below.
			if (totalTime > 0 && GamePlayScript.isGameStart) {
				totalTime -= Time.deltaTime;
				timeText.text = ToMinuteSeconds (totalTime);
			}

			// Setting isGameComplete first makes GameOver fire once rather than every frame after
			// time runs out.
			if (totalTime <= 0 && !GamePlayScript.isGameComplete) {
				GamePlayScript.isGameComplete = true;
				FindObjectOfType<GamePlayScript> ().GameOver ();
			}

		}

		void Destrrrr() {
		}


		/// <summary>
		/// Shows a floating score under parentOfText and removes it one second later.
		/// </summary>
		IEnumerator showText(float score) {
			
			GameObject t = Instantiate (UpdateText, parentOfText.transform);
			t.transform.SetParent (parentOfText.transform);
			t.GetComponent<Text> ().text = "+ " + score;
			yield return new WaitForSeconds (1);
			Destroy (t);
		}

		void DestroyFun(GameObject g, float scaleVal) {
			m_Rigidbody.mass += scaleVal;
			// Rigidody false
			Destroy (g.GetComponent<Rigidbody> ());
			// Buildings add scaleVal + 10 points and everything else scaleVal + 1; the popup shows
			// that amount, the label the truncated total.
			if (g.gameObject.tag == "small_buildings" || g.gameObject.tag == "medium_building" || g.gameObject.tag == "large_buildings") {
				StartCoroutine (showText(scaleVal + 10));
				PlayerPoints += scaleVal + 10 ;
				playerpointsText.text = string.Empty + (int)PlayerPoints;
				totalPlayerPoints = (int)PlayerPoints;
			} else {
				PlayerPoints += scaleVal + 1 ;
				playerpointsText.text = string.Empty + (int)PlayerPoints;
				totalPlayerPoints = (int)PlayerPoints;
				StartCoroutine (showText(scaleVal + 1));
			}
		
			g.gameObject.tag = "Untagged";
			// collider false
			g.gameObject.GetComponent<Collider> ().enabled = false;
			// remove parent
			g.transform.parent = null;
			g.SetActive(false);

			// Ball size increase
			SelectedBall.transform.localScale = new Vector3(SelectedBall.transform.localScale.x + scaleVal, SelectedBall.transform.localScale.y + scaleVal, SelectedBall.transform.localScale.z + scaleVal);
			// For the 0.1 small-object case the pivot rises 0.2 and moves back 0.15 along z.
			pivotTrans.transform.position = new Vector3 (pivotTrans.transform.position.x, pivotTrans.transform.position.y + (scaleVal + 0.1f), pivotTrans.transform.position.z - (scaleVal + 0.05f)); 
		}
	

		void OnCollisionEnter(Collision other) {
			// 0.8 cylider
			if (other.gameObject.tag == "smallobjects") {
				DestroyFun(other.gameObject, 0.1f);
				ballpower += 0.07f;
			}
			// 0.8 cone,can
			if (ballpower >= 1.3f && other.gameObject.tag == "item2") {
				DestroyFun(other.gameObject, 0.12f);
				ballpower += 0.08f;
			}
			// police car
			if (ballpower >= 2.3f && other.gameObject.tag == "car") {
				DestroyFun(other.gameObject, 0.1f);
				ballpower += 0.04f;
			}
			// 5 ft building
			if (ballpower >= 8 && other.gameObject.tag == "small_buildings") {
				DestroyFun(other.gameObject, 0.17f);
				ballpower += 0.08f;
			}
			// The player needs 15 for medium and 25 for large buildings, above the AI's 11 and 20.
			if (ballpower >= 15 && other.gameObject.tag == "medium_building") {
				DestroyFun(other.gameObject, 0.17f);
				ballpower += 0.07f;
			}

			if (other.gameObject.tag == "large_buildings" && ballpower >= 25) {
				DestroyFun(other.gameObject, 0.13f);
				ballpower += 0.07f;
			}
			// Written after the branches, so the label shows the power the absorption raised.
			powerText.text = string.Empty + ballpower;
		}
			
	}
}
