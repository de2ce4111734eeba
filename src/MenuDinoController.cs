/*
 * Alternates the Animator's Eat flag on and off forever, holding each state for a random 3 to 10
 * seconds.
 */
using System.Collections;
using UnityEngine;

public class MenuDinoController : MonoBehaviour {
	private IEnumerator Start ()
	{
		while (true) {
			GetComponent<Animator> ().SetBool ("Eat", true);
			yield return new WaitForSeconds (Random.Range (3f, 10f));
			GetComponent<Animator> ().SetBool ("Eat", false);
			yield return new WaitForSeconds (Random.Range (3f, 10f));
		}
	}
}
