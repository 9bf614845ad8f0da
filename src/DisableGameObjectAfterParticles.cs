using UnityEngine;

public class DisableGameObjectAfterParticles : MonoBehaviour
{
    public ParticleSystem ps;

    public DisableGameObjectAfterParticles() {

    }

    // Start is called before the first frame update
    void Start()
    {
        ps = GetComponentInChildren<ParticleSystem>();
    }

    // Update is called once per frame
    void Update () {
        // Deactivates rather than destroys, so the object can be reused from the pool; with no
        // child particle system it stays active.
        if(ps && !ps.IsAlive()) {
            gameObject.SetActive(false);
        }
    }
}
