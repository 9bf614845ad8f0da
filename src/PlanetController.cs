/*
 * Controls one planet in the chain the player travels along. An unhit planet faces the previous
 * planet. Once hit, it spins at a random speed, except the start planet while the highest level is
 * 1, which keeps pointing at the next planet. Reset puts the planet back to a small, dim,
 * colliderless state and picks a size that shrinks as the level rises. ActivatePlanet then grows
 * it with ScaleUp. A Player collision or ActivatePlanet(true) marks it hit, lights it with a theme
 * color through LightUp, and counts the circle with GameManager.
 */
using UnityEngine;

using System.Collections;

using ZalviZo;

public class PlanetController : MonoBehaviour
{
    public float speed = 200;

    private Transform trans;

    public Transform previousPlanet;
    public Transform nextPlanet;

    public bool startPlanet;
    [HideInInspector]
    public bool hit;

    public Transform glow;
    public SpriteRenderer innerGlow;

    private SpriteRenderer sprite;
    private Color startColor;
    public Color disabledColor;

    public AnimationCurve growCurve;
    public AnimationCurve glowCurve;

    public float growSpeed;
    public float glowSpeed;

    private Collider2D collider2D;

    public GameObject perfectCircle;

    public GameObject FinalFX;
    [HideInInspector]
    public float scale=1.0f;
    /// <summary>
    /// Size range at the first level. Reset moves the range toward the end values as the level
    /// rises.
    /// </summary>
    private float startMinScale=1.5f;
    private float startMaxScale=2f;
    private float endMinScale=1f;
    private float endMaxScale=1.4f;

    public bool spinRight;
    /// <summary>
    /// Set by the first OnEnable, so the glow is recolored only when the planet is enabled again
    /// later.
    /// </summary>
    private bool initialised;

    private float minScale;
    private float maxScale;
    /// <summary>
    /// Makes sure ScaleUp starts only once per Reset.
    /// </summary>
    private bool active;

    public GameObject assignedPortal;
    public GameObject assignedReflector1;
    public bool isFinal;

    private void Awake()
    {
        trans = transform;
        sprite = GetComponent<SpriteRenderer>();
        startColor = sprite.color;

        collider2D = GetComponent<Collider2D>();

        speed = Random.Range(Singleton<PlanetManager>.Instance.minRotationSpeed, Singleton<PlanetManager>.Instance.maxRotationSpeed);

        // The start planet counts as already hit, so it spins from the beginning and a collision
        // never scores it.
        hit = startPlanet;
    }

    private void OnEnable()
    {
        if (initialised)
        {
            Color col = Singleton<ThemeManager>.Instance.GetRandomColor();
            glow.GetComponent<SpriteRenderer>().color = col;
            innerGlow.color = col;
        }

        initialised = true;
    }

    void Update()
    {
        if (!hit && previousPlanet != null)
        {
            trans.up = (previousPlanet.position - trans.position);
        }
        else if(hit)
        {
            if (startPlanet && Singleton<GameManager>.Instance.GetHighestLevel() == 1)
            {
                trans.up = (nextPlanet.position - trans.position);
            }
            else
            {
                // spinRight sets the sign of the z rotation; speed is in degrees per second.
                if(spinRight)
                    trans.Rotate(0, 0, Time.deltaTime * speed);
                else
                    trans.Rotate(0, 0, -Time.deltaTime * speed);
            }
        }
    }

    public void Reset(Transform prevPlanet)
    {
        speed = Random.Range(Singleton<PlanetManager>.Instance.minRotationSpeed, Singleton<PlanetManager>.Instance.maxRotationSpeed);
        hit = startPlanet;

        // The start planet keeps its state and only activates the next planet. Every other planet
        // goes back to a dormant look with no collider.
        if (!startPlanet)
        {
            previousPlanet = prevPlanet;
            isFinal = false;
            assignedPortal = null;
            active = false;
            FinalFX.SetActive(false);
            perfectCircle.SetActive(false);
            collider2D.enabled = false;
            sprite.color = disabledColor;
            glow.localScale = Vector3.zero;
            if (assignedReflector1 != null)
            {
                assignedReflector1.SetActive(false);
                assignedReflector1.transform.parent.gameObject.SetActive(false);
            }
            assignedReflector1 = null;

            float lerp=0;
            // Endurance spreads the shrinking over levels 1–20 and normal play over 1–10. For
            // example, normal level 4 gives lerp 1/3, min 1.333 and max 1.8. Past the end level
            // InverseLerp clamps to 1, so sizes stay between 1 and 1.4.
            if(Singleton<GameManager>.Instance.isEndurance)
            {
                lerp = Mathf.InverseLerp(1.0f, 20.0f, Singleton<GameManager>.Instance.currentLevel);
            }
            else
            {
                lerp = Mathf.InverseLerp(1.0f, 10.0f, Singleton<GameManager>.Instance.currentLevel);
            }

            minScale = Mathf.Lerp(startMinScale, endMinScale, lerp);
            maxScale = Mathf.Lerp(startMaxScale, endMaxScale, lerp);

            scale = Random.Range(minScale, maxScale);

            trans.localScale = new Vector3(0.3f, 0.3f, 0.3f);
        }
        else
        {
            // Requires nextPlanet to have a PlanetController.
            nextPlanet.GetComponent<PlanetController>().ActivatePlanet();
        }
    }

    public void EnableCollider()
    {
        collider2D.enabled = true;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // The !hit check means each planet scores only once per Reset.
        if (collision.transform.tag == "Player" && !hit)
        {
            Singleton<GameManager>.Instance.IncreaseHitCircles();
            hit = true;
            Singleton<PlanetManager>.Instance.hasHitFirst = true;
            collider2D.enabled = false;

            // A planet with its own portal turns that portal on. Otherwise the previous planet's
            // portal is turned off, and the tag check comes before the GetComponent call.
            if (assignedPortal != null)
            {
                assignedPortal.SetActive(true);
            }
            else
            {
                if (previousPlanet.tag == "Planet")
                {
                    if (previousPlanet.GetComponent<PlanetController>().assignedPortal != null)
                        previousPlanet.GetComponent<PlanetController>().assignedPortal.SetActive(false);
                }
            }

            // FinalFX is checked here because LightUp hides it during its first step.
            if (FinalFX.activeSelf)
            {
                GameObject fx_level_finished = Singleton<ObjectPooler>.Instance.GetObject("fx_levelend");
                fx_level_finished.transform.position = trans.position;
            }

            StartCoroutine(LightUp());

            glow.localScale = Vector3.zero;

            if (assignedReflector1 != null)
            {
                assignedReflector1.SetActive(true);
            }
        }
    }

    public void ActivatePlanet(bool lightUp=false)
    {
        // Planets whose object is inactive ignore activation, because coroutines can't start on
        // them.
        if (gameObject.activeSelf)
        {
            if (!active)
            {
                active = true;
                // A lit-up planet grows without its collider and without the color fade, since it
                // is already counted as hit.
                StartCoroutine(ScaleUp(!lightUp));
            }

            // ActivatePlanet(true) scores the planet as if it had been hit, without a collision.
            if (!hit && lightUp)
            {
                StartCoroutine(LightUp());
                hit = true;
                Singleton<GameManager>.Instance.IncreaseHitCircles();
            }
        }
    }

    public void SetFinalPlanet()
    {
        FinalFX.SetActive(true);
        isFinal = true;
    }

    private IEnumerator LightUp()
    {
        if(!startPlanet)
        {
            FinalFX.SetActive(false);
        }

        float t = 0;
        Color color=Singleton<ThemeManager>.Instance.GetRandomColor();
        glow.GetComponent<SpriteRenderer>().color = color;
        innerGlow.color = color;

        // t grows by glowSpeed per second, so a glowSpeed of 2 takes about half a second.
        // LerpUnclamped lets a curve that overshoots 1 make the glow larger than 2.
        while (t < 1.0f)
        {
            t += Time.deltaTime * glowSpeed;
            sprite.color = Color.Lerp(startColor, Color.white, glowCurve.Evaluate(t));

            glow.localScale = Vector3.LerpUnclamped(Vector3.zero, Vector3.one * 2.0f, glowCurve.Evaluate(t));

            yield return null;
        }
        // Final values are set outright because the loop ends with t above 1.
        glow.localScale = Vector3.one * 2.0f * glowCurve.Evaluate(1.0f);
        sprite.color = Color.white;

        yield break;
    }

    private IEnumerator ScaleUp(bool activateCollider = true)
    {
        perfectCircle.SetActive(true);
        
        // Normally activated planets get their collider while growing. A final planet gets it back
        // after growing in either case.
        collider2D.enabled = activateCollider;

        float t = 0;

        while (t < 1.0f)
        {
            t += Time.deltaTime * growSpeed;

            if(activateCollider)
            {
                sprite.color = Color.Lerp(disabledColor, startColor, t);
            }

            trans.localScale = Vector3.LerpUnclamped(new Vector3(0.3f, 0.3f, 0.3f), new Vector3(scale, scale, scale), growCurve.Evaluate(t));

            yield return null;
        }

        // Snaps to the exact size, because the last step ends with t above 1.
        trans.localScale = new Vector3(scale, scale, scale);

        if (isFinal)
            collider2D.enabled = true;

        yield break;
    }
}
