/*
 * Drives the player piece. While parented to a planet it turns so its up vector points at the
 * planet's centre. A tap outside the bottom-right corner detaches it, and FixedUpdate then moves
 * it opposite to that vector at 20 units per second. Collisions decide what happens next: a planet
 * catches it and scores a normal or perfect hit, reflectors bend its path, and a laser destroys
 * it. Three perfect hits in a row relaunch it and spawn a mini portal. Portal travel is started by
 * PortalController through HitPortal. The piece explodes if it leaves the screen sideways or flies
 * too long.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZalviZo;

public class PlayerController : MonoBehaviour {
    /// <summary>
    /// Raised on each perfect hit with the streak index before it is incremented, which is 0, 1 or
    /// 2.
    /// </summary>
    public static System.Action<int> PerfectHit;

    private bool shooting;
    /// <summary>
    /// Seconds spent in free flight. It resets while the piece is attached and when it hits a
    /// reflector, and the piece explodes once it passes deathAlarm.
    /// </summary>
    private float deathTimer;
    private float deathAlarm = 0.5f;

    private Rigidbody2D body;
    private Transform trans;
    private Transform startPlanet;
    /// <summary>
    /// The offset from the spawn planet, recorded at Awake, which ResetPlayer restores on every
    /// enable.
    /// </summary>
    private Vector3 localPos;

    private Camera cam;

    public Transform TrailObj;
    private TrailRenderer trail;

    private Vector3 headingDir;

    PortalController currentPortal;

    /// <summary>
    /// True from HitPortal until the next planet collision. While it is set, the straight-line move
    /// in FixedUpdate and the off-screen check are both skipped.
    /// </summary>
    public bool portaling;

    private PlanetController currentPlanet;

    /// <summary>
    /// Count of consecutive perfect hits. A normal hit, an explosion, a reset or reaching three
    /// sets it back to 0.
    /// </summary>
    private int perfectCount;

    private Collider2D collider;

    private bool reflected;

    private void Awake() {
        trans = transform;
        body = GetComponent<Rigidbody2D>();
        // The parent at load time is the spawn planet, which is used while no circles have been
        // hit.
        startPlanet = trans.parent;
        localPos = trans.localPosition;
        cam = Camera.main;

        trail = TrailObj.GetComponent<TrailRenderer>();
        collider = GetComponent<Collider2D>();
    }

    private void OnEnable() {
        // Enabling again after an explosion puts the player back on a planet and clears the flight
        // state.
        ResetPlayer();

        shooting = false;
        TrailObj.gameObject.SetActive(true);

        deathAlarm = 0.5f;
        deathTimer = 0;
    }

    private void OnDisable() {
        if (TrailObj != null)
            TrailObj.gameObject.SetActive(false);
    }

    private void ResetPlayer() {
        //parent to spawn planet
        trans.parent = null;

        perfectCount = 0;

        // A fixed world scale is set before parenting. Because SetParent keeps world values, the
        // piece stays this size under a scaled planet.
        trans.localScale = Vector3.one * 0.3487454f;

        // With no circles hit, the player returns to the start planet. Otherwise it returns to the
        // last planet it landed on, which relies on currentPlanet having been set by an earlier
        // landing.
        if (GameManager.Instance.numOfCircles == 0) {
            trans.SetParent(startPlanet, true);
        } else {
            trans.SetParent(currentPlanet.transform, true);
        }

        trans.localPosition = localPos;

        // Clearing the trail stops a streak from being drawn from the old position to the respawn
        // point.
        trail.Clear();
    }

    private void FixedUpdate() {
        if (shooting && !portaling) {
            deathTimer += Time.fixedDeltaTime;

            // Velocity is zeroed on each step so physics responses don't add to the scripted
            // movement.
            body.velocity = Vector3.zero;
            body.angularVelocity = 0;

            // At 20 units per second along -up, a 0.02 s fixed step moves the piece 0.4 units.
            body.MovePosition(body.position - (Vector2)trans.up * Time.fixedDeltaTime * 20);
        }
    }

    private void Update() {
        if (GameManager.Instance.currentState != GameState.Gameplay)
            return;

        if (!shooting) {
            //reset deathTimer
            deathTimer = 0;

            //rotate to align with parent planet
            transform.up = trans.parent.position - trans.position;

            // Firing needs the Gameplay state, canShoot on GameManager and a time scale above
            // zero.
            if (Input.GetMouseButtonDown(0) && Singleton<GameManager>.Instance.canShoot && Time.timeScale > 0) {
                Vector3 vpos = cam.ScreenToViewportPoint(Input.mousePosition);

                //if pause button, we don't shoot
                if (!(vpos.x > 0.9f && vpos.y < 0.1f)) {
                    collider.enabled = true;

                    shooting = true;

                    // Unparenting stops the planet's rotation from carrying the piece during
                    // flight.
                    trans.parent = null;

                    // headingDir keeps the flight direction for the perfect-hit test and for
                    // reflections.
                    headingDir = transform.up;

                    if (trans.parent == null) {
                        trans.localScale = Vector3.one * 0.3487454f;
                    }
                }
            }
        } else {
            headingDir = transform.up;
        }

        if (!portaling) {
            // Leaving past either side edge of the viewport kills the player; the top and bottom
            // are not checked.
            if (cam.WorldToViewportPoint(trans.position).x < 0 || cam.WorldToViewportPoint(trans.position).x > 1) {
                Explode();
            }
        }

        // deathTimer only grows in FixedUpdate during flight. With deathAlarm at 0.5, any flight
        // longer than half a second without a landing or a reflector bounce ends in an explosion.
        if (deathTimer > deathAlarm) {
            Explode();
        }
    }

    private void LateUpdate() {
        //trail to stay in place
        TrailObj.position = trans.position;
    }

    /// <summary>
    /// Spawns the explosion effect, switches the game to DeadWait and deactivates the player, which
    /// triggers OnDisable and hides the trail.
    /// </summary>
    private void Explode() {
        perfectCount = 0;

        var explo = ObjectPooler.Instance.GetObject("explosion");
        explo.transform.position = trans.position;

        GameManager.Instance.ChangeState(GameState.DeadWait);

        AudioManager.SFX.PlayExplode();

        gameObject.SetActive(false);

        collider.enabled = false; // so after we fadeout we can't die
    }

    private void OnCollisionEnter2D(Collision2D collision) {
        if (collision.transform.tag == "Planet") {

            AudioManager.SFX.PlayBell();

            // Landing stores the planet, ends flight and parents the player to the planet so it
            // rides the planet's rotation.
            currentPlanet = collision.transform.GetComponent<PlanetController>();
            shooting = false;

            trans.SetParent(collision.transform, true);

            // Stops PortalTween if the piece lands while still travelling through a portal.
            StopAllCoroutines();

            // Arriving from a portal hides the portal, plays a hit effect and shakes the camera
            // for 0.1 seconds.
            if (portaling) {
                portaling = false;

                if (currentPortal != null)
                    currentPortal.gameObject.SetActive(false);

                var shakeHit = Singleton<ObjectPooler>.Instance.GetObject("fx_perfecthit");
                shakeHit.transform.position = collision.transform.position;
                shakeHit.transform.localScale = collision.transform.localScale;

                // Priority 11 here, and 9 in InvokeShakeyStop, switch the shake camera on and then
                // off.
                Singleton<PlanetManager>.Instance.shakeyCam.Priority = 11;
                Invoke("InvokeShakeyStop", 0.1f);
            }

            // The final planet scores nothing. It only turns off the player's collider and shakes
            // the camera.
            if (!currentPlanet.isFinal) {
                // A dot product above 0.998 accepts headings within about 3.6 degrees of the
                // planet's up vector as a perfect hit.
                if (Vector3.Dot(headingDir, collision.transform.up) > 0.998f) {
                    // The planet spins right when the next planet lies on its local negative x
                    // side.
                    currentPlanet.spinRight = currentPlanet.transform.InverseTransformPoint(currentPlanet.nextPlanet.position).x < 0;

                    GemManager.IncreaseGems(1);

                    GameObject fx = null;
                    // The streak picks one of three effects; perfectCount is at most 2 here
                    // because it wraps at 3.
                    if (perfectCount == 0) {
                        fx = ObjectPooler.Instance.GetObject("fx_perfecthit");
                    } else if (perfectCount == 1) {
                        fx = ObjectPooler.Instance.GetObject("fx_perfecthit02");
                    } else if (perfectCount == 2) {
                        fx = ObjectPooler.Instance.GetObject("fx_perfecthit03");
                    }

                    fx.transform.position = collision.transform.position;
                    fx.transform.localScale = collision.transform.localScale;

                    // The perfect sound plays only when something is subscribed to PerfectHit.
                    if (PerfectHit != null) {
                        PerfectHit(perfectCount);

                        AudioManager.SFX.PlayPerfect();
                    }

                    perfectCount++;

                    // On the third perfect hit in a row, the piece is relaunched at once with both
                    // planet colliders off so it passes through them, and a mini portal is spawned
                    // at its position. The early return skips activating the next planet.
                    if (perfectCount == 3) {
                        perfectCount = 0;

                        shooting = true;
                        trans.parent = null;
                        headingDir = transform.up;

                        currentPlanet.GetComponent<Collider2D>().enabled = false;
                        currentPlanet.nextPlanet.GetComponent<Collider2D>().enabled = false;
                        
                        if (trans.parent == null) {
                            trans.localScale = Vector3.one * 0.3487454f;
                        }

                        GameObject portalMini = Singleton<ObjectPooler>.Instance.GetObject("miniPortal");
                        portalMini.transform.position = trans.position;
                        return;
                    }
                } else {
                    perfectCount = 0;

                    // On a normal hit, the spin direction follows which side of the planet the
                    // piece struck.
                    currentPlanet.spinRight = currentPlanet.transform.InverseTransformPoint(trans.position).x < 0;

                    GameObject fx = ObjectPooler.Instance.GetObject("fx_hit");
                    fx.transform.position = collision.transform.position;
                    fx.transform.localScale = collision.transform.localScale;
                }

                // The next planet is activated here only when this planet has no assigned
                // reflector.
                if (currentPlanet.assignedReflector1 == null) {
                    currentPlanet.nextPlanet.GetComponent<PlanetController>().ActivatePlanet(false);
                }

            } else {
                collider.enabled = false;

                Singleton<PlanetManager>.Instance.shakeyCam.Priority = 11;
                Invoke("InvokeShakeyStop", 0.1f);
            }
        } else if (collision.transform.tag == "planetReflector") {
            deathTimer = 0;

            //change heading direction
            trans.up = Vector3.Reflect(headingDir, collision.contacts[0].normal);
            headingDir = trans.up;

            currentPlanet.EnableCollider();
        } else if (collision.transform.tag == "laser") {
            Explode();
        } else if (collision.transform.tag == "reflector") {
            // ReflectorController sets the piece's up vector itself on this collision, so here the
            // heading is only copied and the flight timer restarted.
            headingDir = trans.up;
            deathTimer = 0;
        }
    }

    private void InvokeShakeyStop() {
        Singleton<PlanetManager>.Instance.shakeyCam.Priority = 9;
    }

    /// <summary>
    /// Called by PortalController when the piece enters a portal. The next planet's collider is
    /// turned off so the path is not cut short.
    /// </summary>
    public void HitPortal(PortalController portal) {

        currentPortal = portal;

        //disable collider while portaling
        currentPlanet.nextPlanet.GetComponent<Collider2D>().enabled = false;

        portaling = true;

        AudioManager.SFX.PlayPortal();

        StartCoroutine(PortalTween());
    }

    /// <summary>
    /// Moves the piece along the portal path as time runs from 0 to 1. That takes about 1.33
    /// seconds for a full portal at 0.75 per second, or 0.67 seconds for a mini portal at 1.5 per
    /// second. Planets near the piece are activated every frame, and portaling stays true until a
    /// planet collision.
    /// </summary>
    private IEnumerator PortalTween() {

        float time = 0;

        //start portaling
        while (time < 1) {
            if (currentPortal.isMini) {
                time += Time.deltaTime * 1.5f;
            } else {
                time += Time.deltaTime * 0.75f;
            }


            //set position
            body.MovePosition(currentPortal.GetPositionAlongPath(time));

            Singleton<PlanetManager>.Instance.ActivateSpecificPlanet(trans.position);

            yield return null;
        }
    }
}
