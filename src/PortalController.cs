using System.Collections.Generic;
using UnityEngine;
using ZalviZo;

/// <summary>
/// Portal that, when struck by the ball, builds a curved path over upcoming planets, carries the
/// ball along it and lays gems on it.
/// </summary>
public class PortalController : MonoBehaviour {
    
    //control points
    public List<Vector3> points;

    //path for player to move along
    Vector3[] path;

    bool initialised;
    bool hit;

    GameObject[] children;

    public bool isMini;
    int maxLength = 2; //how many points does our path look at above the portal
    int numGems = 8;

    private void Awake() {
        children = new GameObject[] { transform.GetChild(0).gameObject, transform.GetChild(1).gameObject };

        points = new List<Vector3>();

        // Hitting any circle hides this portal once it has lived through at least one LateUpdate.
        GameManager.circleHit += GameManager_CircleHit;
    }

    private void OnDestroy() {
        GameManager.circleHit -= GameManager_CircleHit;
    }

    private void OnEnable() {
        if (isMini) {
            maxLength = 2;
            numGems = 4;
        } else {
            maxLength = 4;
            numGems = 8;

            //play portal particle effect
            var main = ObjectPooler.Instance.GetObject("fx_portal");
            if (main != null)
                main.transform.position = transform.position;
        }

        hit = false;

        initialised = false;
        foreach (var cg in children) {
            cg.SetActive(true);
        }
    }

    /// <summary>
    /// Portals switched off without being hit play a missed effect; mini portals never do.
    /// </summary>
    private void OnDisable() {
        if (!hit && !isMini) {
            //play portal particle effect
            var fx = ObjectPooler.Instance.GetObject("fx_portalMissed");
            if (fx != null)
                fx.transform.position = transform.position;
        }
    }

    private void GameManager_CircleHit(int obj) {
        if (initialised) {
            gameObject.SetActive(false);
        }
    }

    /// When spawned, we need to calculate the travel path of the player 
    public void FindPath() {

        //clear list
        points.Clear();

        Transform[] planets = PlanetManager.Instance.GetPositionsAbovePoint(transform.position, maxLength);

        //initial swirl direction to left or right
        bool goLeft = planets[0].position.x < transform.position.x;

        Vector3 point = transform.position;
        float crv = 3;

        points.Add(point); //add current location

        if (goLeft) {
            points.Add(point + Vector3.up * 1f); //add immediate point above to keep a bit straight
        } else {
            points.Add(point + Vector3.up * 1f); //add immediate point above to keep a bit straight
        }


        // Each planet but the last adds itself, a point pushed crv sideways, the midpoint to the
        // next planet and that midpoint pushed sideways.
        for (int i = 0; i < planets.Length; i++) {

            //check zig zag (skip last)
            if (i < planets.Length - 1) {
                point = planets[i].position;
                points.Add(point);
                
                //third check to drag it out again 
                if (goLeft) {
                    points.Add(point + Vector3.right * crv);
                } else {
                    points.Add(point - Vector3.right * crv);
                }

                //last way point
                point = (planets[i].position + planets[i + 1].position)/2;
                points.Add(point);

                if (goLeft) {
                    points.Add(point + Vector3.right * crv);
                } else {
                    points.Add(point - Vector3.right * crv);
                }
            }

            //detect zig zag
            if (i < planets.Length - 1 && i > 0) {
                // When the planet sits between its neighbours horizontally (a lean rather than a
                // zig-zag), the side is flipped.
                if ((planets[i - 1].position.x < planets[i].position.x &&
                    planets[i + 1].position.x > planets[i].position.x) ||
                    (planets[i - 1].position.x > planets[i].position.x &&
                    planets[i + 1].position.x < planets[i].position.x)) {

                    goLeft = !goLeft;

                }
            }

            //for last planet, just curve away from start planet
            if (i == planets.Length - 1) {
                //curve away from center
                point = planets[i].position;
                points.Add(point);
            }
        }

        //build path
        path = Curver.MakeSmoothCurve(points.ToArray(), crv);
    }

    /// <summary>
    /// Maps time 0..1 onto the path by index, e.g. 40 points at time 0.5 blends points 20 and 21;
    /// from time 39/40 onward it holds the last point.
    /// </summary>
    public Vector3 GetPositionAlongPath(float time) {

        //calculate float index in array wiht time
        float total = path.Length;
        float t = Mathf.Lerp(0, total, time);

        if (Mathf.Ceil(t) < path.Length) {
            return Vector3.Lerp(path[(int)Mathf.Floor(t)], path[(int)Mathf.Ceil(t)], t - Mathf.Floor(t));

        } else {
            return path[path.Length - 1];
        }
    }

    private void OnCollisionEnter2D(Collision2D collision) {

        if (collision.transform.tag == "Player") {

            hit = true;

            //path needs to be set
            FindPath();

            //player will begin portaling
            collision.transform.GetComponent<PlayerController>().HitPortal(this);

            if (!isMini) {
                var portalFX = ObjectPooler.Instance.GetObject("fx_portal");
                if (portalFX != null)
                    portalFX.transform.position = transform.position;
            } 

            for (int i = 0; i < children.Length; i++) {
                children[i].SetActive(false);
            }

            //spawn gems if we have path
            if (path != null) {
                // Starting at 1 skips the portal's own spot; 8 gems yields 7 pieces at 1/8 .. 7/8
                // of the path.
                for (int i = 1; i < numGems; i++) {
                    GameObject gem = ObjectPooler.Instance.GetObject("collectableGem");
                    gem.transform.position = GetPositionAlongPath(1f / numGems * i);
                }    
            }

        }
    }

    /// <summary>
    /// Marks the portal as having survived a frame so the circleHit that spawned it does not hide
    /// it at once.
    /// </summary>
    private void LateUpdate() {
        initialised = true;
    }
}
