using UnityEngine;
using ZalviZo;

public class UIGemController : MonoBehaviour {
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Gem collected when it reaches the gem attractor; the object is returned to the pool by
    /// deactivating it.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision) {
        if (collision.transform.tag == "gemAttractor") {
            //spawn explosion
            GameObject pop = ObjectPooler.Instance.GetObject("gemPop");
            pop.transform.position = transform.position;
            gameObject.SetActive(false);
        }
    }
}
