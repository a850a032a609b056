/*
 * Destroys its own GameObject once waitTime seconds have passed after Start.
 */
using UnityEngine;
using System.Collections;

public class DestroyAfterTime : MonoBehaviour {
	
	/// <summary>
	/// Measured in scaled time, so the wait stalls while Time.timeScale is 0.
	/// </summary>
	public float waitTime;
	
	// Use this for initialization
	IEnumerator Start () {
		yield return new WaitForSeconds(waitTime);
		Destroy(gameObject);
	}
}
