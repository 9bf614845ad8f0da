/*
 * Grows a reflector into view and sends the player toward a target planet when struck. OnEnable
 * grows it from zero to the scale recorded at Awake. Initialise must run before any hit: it stores
 * the target and registers the reflector as that planet's previousPlanet. A player hit points the
 * player's up vector from the target toward the reflector, so its -up motion heads at the target,
 * and it activates that planet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReflectorController : MonoBehaviour {

    Transform targetPlanet;

    Transform trans;
    Vector3 scale;
    float growSpeed = 5;

    private void Awake() {
        trans = transform;
        scale = trans.localScale;
    }

    private void OnEnable() {
        StartCoroutine(ScaleUp());
    }

    private void Update() {
        
    }

    public void Initialise(Transform target) {
        targetPlanet = target;
        targetPlanet.GetComponent<PlanetController>().previousPlanet = transform;
    }

    void OnCollisionEnter2D(Collision2D collision) {

        if (collision.transform.tag == "Player") {

            collision.transform.up = transform.position - targetPlanet.position;

            targetPlanet.GetComponent<PlanetController>().ActivatePlanet(false);
        }
    }

    private IEnumerator ScaleUp() {

        float time = 0;

        while (time < 1) {
            // With growSpeed 5, full size is reached in about 0.2 seconds. The assignment after
            // the loop removes any overshoot from the unclamped final step.
            time += Time.deltaTime * growSpeed;
            trans.localScale = Vector3.LerpUnclamped(Vector3.zero, scale, time);
            yield return null;
        }

        trans.localScale = scale;
    }


}
