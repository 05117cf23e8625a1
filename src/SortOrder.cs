using UnityEngine;

/// <summary>
/// Sets the particle renderer's sorting order from the Inspector so particles layer with the 2D
/// sprites.
/// </summary>
public class SortOrder : MonoBehaviour {
    public int sortOrder;
	// Use this for initialization
	void Start () {
        GetComponent<ParticleRenderer>().sortingOrder = sortOrder;
	}

	// Update is called once per frame
	void Update () {
	
	}
}
