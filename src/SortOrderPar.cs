/*
 * Gives the particle renderers of this object and three assigned objects one shared sorting order,
 * and starts or stops emission on all four together. Start applies sortingOrder once, so changing
 * the field later does not reach the renderers. stop only turns emission off, which lets particles
 * already alive finish.
 */
using UnityEngine;

public class SortOrderPar : MonoBehaviour {
    public GameObject child1;
    public GameObject child2;
    public GameObject child3;
    public int sortingOrder = 10;
	// Use this for initialization
	void Start () {
        GetComponent<ParticleEmitter>().GetComponent<Renderer>().sortingOrder = sortingOrder;
        child1.GetComponent<ParticleEmitter>().GetComponent<Renderer>().sortingOrder = sortingOrder;
        child2.GetComponent<ParticleEmitter>().GetComponent<Renderer>().sortingOrder = sortingOrder;
        child3.GetComponent<ParticleEmitter>().GetComponent<Renderer>().sortingOrder = sortingOrder;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    void stop() {
        GetComponent<ParticleEmitter>().emit = false;
        child1.GetComponent<ParticleEmitter>().emit = false;
        child2.GetComponent<ParticleEmitter>().emit = false;
        child3.GetComponent<ParticleEmitter>().emit = false;
    }
    void play() {
        // Clearing comes first so a restart begins empty instead of adding to leftover particles.
        GetComponent<ParticleEmitter>().ClearParticles();
        child1.GetComponent<ParticleEmitter>().ClearParticles();
        child2.GetComponent<ParticleEmitter>().ClearParticles();
        child3.GetComponent<ParticleEmitter>().ClearParticles();
        GetComponent<ParticleEmitter>().emit = true;
        child1.GetComponent<ParticleEmitter>().emit = true;
        child2.GetComponent<ParticleEmitter>().emit = true;
        child3.GetComponent<ParticleEmitter>().emit = true;
    }
}
