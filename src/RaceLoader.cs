/*
 * Clones and activates the Race prefab from Resources during Awake, before any Start runs.
 */
using UnityEngine;

public class RaceLoader : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        GameObject raceObj = Instantiate(Resources.Load<GameObject>("Misc/Race"));
        raceObj.SetActive(true);
    }
}
