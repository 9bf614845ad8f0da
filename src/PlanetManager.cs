/*
 * Keeps a fixed ring of pooled planets, each pointing at the next through nextPlanet, and recycles
 * them upward as the player climbs. On the Reset broadcast it recomputes gaps and rotation speeds
 * from the level, seeds the random generator with the level number and lays the planets out above
 * the start planet. During Gameplay, each hit planet that has dropped far below the view is moved
 * above the last placed one, sometimes with a reflector wall or a portal. planetCounter counts the
 * planets placed in the level and marks the final one at levelLength.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using ZalviZo;
using UnityEngine;
using Random = UnityEngine.Random;

public class PlanetManager : Singleton<PlanetManager>
{
	
	private List<Transform> planetTransforms;
	private List<PlanetController> planetControllers;

	public Transform startPlanet;
	private Vector3 spawnPos;
	private Camera camera;
	public CinemachineVirtualCamera vCam;
	public CinemachineVirtualCamera shakeyCam;
	public Transform player;
	private int planetCounter;
	private Vector3 camStartPos;
	public bool hasHitFirst;
	private int planetsSincePortal;
	private int planetsSinceWall;

	/// <summary>
	/// Gap range between consecutive planets; UpdateDifficulty lerps minDist and maxDist from the
	/// start pair toward the end pair.
	/// </summary>
	private float startMinDist = 2.5f;
	private float startMaxDist = 4f;
	private float endMinDist = 4f;
	private float endMaxDist = 7f;

	private float minDist = 2.5f;
	private float maxDist = 4f;

	private float startMinSpeed = 150f;
	private float startMaxSpeed = 150f;
	private float endMinSpeed = 350f;
	private float endMaxSpeed = 350f;

	public float minRotationSpeed = 180;
	public float maxRotationSpeed = 180;

	/// <summary>
	/// Number of recycled planets between reflector walls; it is re-rolled to a value from 5 to 9
	/// after each wall.
	/// </summary>
	private int wallAlarm = 5;

	void Awake()
	{
		GameManager.stateChanged += GameManager_StateChanged;
		camera = Camera.main;
		planetTransforms = new List<Transform>();
		planetControllers = new List<PlanetController>();
		// spawnPos is the last placed position, and every PositionPlanet builds on it, so it must
		// restart at the start planet before a new layout.
		spawnPos = startPlanet.position;

	}

	void Start()
	{
		CreateStartingPlanets();
	}

	void GameManager_StateChanged(GameState newState)
	{
		if (newState == GameState.Reset)
		{
			planetsSincePortal = 0;
			planetsSinceWall = 0;
			hasHitFirst = false;
			UpdateDifficulty();
			Debug.Log("MinSpeed: " + minRotationSpeed + ", maxSpeed: " + maxRotationSpeed);
			spawnPos = startPlanet.position;
			planetCounter = 0;
			RepositionAllPlanets();
			planetControllers[0].ActivatePlanet(false);
		}
	}

	public void UpdateDifficulty()
	{

		// Gap growth peaks at level 10 in endurance and at level 50 otherwise. Level 25 in a
		// normal run gives frac 24/49 ≈ 0.49, minDist ≈ 3.23 and maxDist ≈ 5.47.
		float frac = 0;
		if (GameManager.Instance.isEndurance)
		{
			frac = Mathf.InverseLerp(1f, 10f, GameManager.Instance.currentLevel);
		}
		else
		{
			frac = Mathf.InverseLerp(1f, 50f, GameManager.Instance.currentLevel);
		}

		minDist = Mathf.Lerp(startMinDist, endMinDist, frac);
		maxDist = Mathf.Lerp(startMaxDist, endMaxDist, frac);

		// Rotation speed ramps from level 5 to level 100 in both modes. Level 25 gives 20/95 ≈
		// 0.21 and a speed of about 192.
		frac = Mathf.InverseLerp(5f, 100f, GameManager.Instance.currentLevel);
		minRotationSpeed = Mathf.Lerp(startMinSpeed, endMinSpeed, frac);
		maxRotationSpeed = Mathf.Lerp(startMaxSpeed, endMaxSpeed, frac);

	}

	private void CreateStartingPlanets()
	{
		// Creates nineteen planets, then points the last back at the first, closing the ring that
		// Update recycles around.
		for (int i = 0; i < 19; i++)
		{
			CreatePlanet();
		}
		planetControllers[planetControllers.Count-1].nextPlanet = planetTransforms[0];
	}

	private void CreatePlanet()
	{
		GameObject newObj = ObjectPooler.Instance.GetObject("planet");
		PlanetController pc = newObj.GetComponent<PlanetController>();
		// Chains the new planet after the newest one: the previous planet's nextPlanet becomes the
		// new planet, and the new one is reset toward the previous. The first planet follows
		// startPlanet.
		if (planetTransforms.Count > 0)
		{
			planetControllers[planetControllers.Count-1].nextPlanet = newObj.transform;
			pc.Reset(planetTransforms[planetTransforms.Count - 1]);
		}
		else
		{
			pc.Reset(startPlanet);
			startPlanet.GetComponent<PlanetController>().nextPlanet = newObj.transform;
		}

		planetTransforms.Add(newObj.transform);
		planetControllers.Add(pc);
	}

	private void RepositionAllPlanets()
	{
		// Seeding with the level number makes the layout below repeat for the same level.
		Random.InitState(GameManager.Instance.currentLevel);

		foreach (Transform planetTransform in planetTransforms)
		{
			planetTransform.gameObject.SetActive(true);
			PositionPlanet(planetTransform);
			planetCounter++;
			// Only levelLength planets are placed in numbered levels, so on short levels the rest keep
			// their previous positions; endless mode places them all to keep the chain whole.
			if (planetCounter == GameManager.Instance.levelLength && !GameManager.Instance.isEndurance)
			{
				break;
			}
		}
		int counter = 0;

		// This second pass rebuilds each planet's target: index 0 follows startPlanet, and every
		// other index follows the planet before it in the list.
		foreach (PlanetController pc in planetControllers)
		{
			if (counter == 0)
			{
				pc.Reset(startPlanet);
			}
			else
			{
				pc.Reset(planetTransforms[counter - 1]);
			}

			// From level 2 on, a portal is attached to the eighth planet. In endurance,
			// PositionPortal zeroes the count, so every eighth planet in the pass gets a portal.
			if (GameManager.Instance.currentLevel > 1)
			{
				
				planetsSincePortal++;
				if (planetsSincePortal == 8)
				{
					Transform nextTransform = planetTransforms[counter+1];
					if (counter+1 > planetTransforms.Count-1)
						nextTransform = planetTransforms[0];
					PositionPortal(planetTransforms[counter], nextTransform);
				}
			}
			counter++;
		}

		// planetCounter equals levelLength only when the first loop stopped early; index
		// levelLength-1 is then the final planet.
		if (planetCounter == GameManager.Instance.levelLength && !GameManager.Instance.isEndurance)
		{
			planetControllers[planetCounter-1].SetFinalPlanet();
		}
		planetControllers[0].scale = 1.5f;
	}

	private void PositionPortal(Transform planet, Transform nextPlanet)
	{
		GameObject portalObj = ObjectPooler.Instance.GetObject("portal");
		portalObj.SetActive(true);
		if (GameManager.Instance.isEndurance)
			planetsSincePortal = 0;

		// The portal takes the next planet's height and goes on the opposite side: x between 1.5
		// and 2 when that planet is left of centre, and between -2 and -1.5 otherwise.
		portalObj.transform.position = nextPlanet.position;
		float xPos = 0;
		if (portalObj.transform.position.x < 0)
		{
			xPos = Random.Range(1.5f, 2f);
		}
		else
		{
			xPos = Random.Range(-1.5f, -2f);
		}
		portalObj.transform.position = new Vector3(xPos, portalObj.transform.position.y, 0);

		planetControllers[planetTransforms.IndexOf(planet)].assignedPortal = portalObj;
	}

	private void PositionReflector(Transform currentPlanet, Transform prevPlanet)
	{
		GameObject assignedReflector = ObjectPooler.Instance.GetObject("reflector");
		GameObject reflectorObj = assignedReflector.transform.Find("Reflector").gameObject;
		planetsSinceWall = 0;
		reflectorObj.SetActive(false);
		// The reflector is placed vertically midway between the two planets, then pushed to the
		// screen edge away from the current planet, at 9% or 91% of the viewport width.
		assignedReflector.transform.position = (currentPlanet.position + prevPlanet.position) / 2f;
		reflectorObj.GetComponent<ReflectorController>().Initialise(currentPlanet);

		float xPos = 0;
		if (currentPlanet.transform.position.x > 0)
		{
			xPos = camera.ViewportToWorldPoint(new Vector3(0.09f, 0, 0)).x;
		}
		else
		{
			xPos = camera.ViewportToWorldPoint(new Vector3(0.91f, 0, 0)).x;
		}
		assignedReflector.transform.position = new Vector3(xPos, assignedReflector.transform.position.y,
			0);

		planetControllers[planetTransforms.IndexOf(prevPlanet)].assignedReflector1 = reflectorObj;
	}

	private void PositionPlanet(Transform planet, float extraDist = 0)
	{
		
		// The next planet goes minDist to maxDist above the last one, at an x from -2 to 2;
		// extraDist replaces that gap with 0 to extraDist. With y 10 and a 2.5–4 range, y lands
		// between 12.5 and 14.
		float randomDist = spawnPos.y + Random.Range(minDist, maxDist);
		if (extraDist > 0)
			randomDist = spawnPos.y + Random.Range(0, extraDist);
		spawnPos = new Vector3(Random.Range(-2f, 2f), randomDist, 0);
		planet.position = spawnPos;
	}

	private void MovePlanet(Transform pt, PlanetController pc, Transform target, float extraDist = 0)
	{
		pc.Reset(target);
		PositionPlanet(pt, extraDist);
	}

	void Update()
	{
		if (GameManager.Instance.currentState != GameState.Gameplay)
		{
			return;
		}
		
		for (int i = 0; i < planetTransforms.Count; i++)
		{

			// Only planets already hit and well below the bottom edge (viewport y under -0.8) are
			// recycled; numbered levels stop recycling once planetCounter reaches levelLength.
			if (camera.WorldToViewportPoint(planetTransforms[i].position).y < -0.8f && planetControllers[i].hit)
			{
				if (planetCounter < GameManager.Instance.levelLength || GameManager.Instance.isEndurance)
				{
					Transform prevPt = null;
					if (i == 0)
					{
						prevPt = planetTransforms[planetTransforms.Count - 1];
					}
					else
					{
						prevPt = planetTransforms[i - 1];
					}

					Transform planetTransform = planetTransforms[i];
					PlanetController pc = planetControllers[i];

					MovePlanet(planetTransform, pc, prevPt);

					if (GameManager.Instance.isEndurance)
					{
						planetsSincePortal++;
						planetsSinceWall++;
						if (planetsSinceWall == wallAlarm)
						{
							// For a wall, the planet placed a moment ago is lifted a further 0–2
							// units with no target, leaving room for the reflector between it and
							// prevPt.
							MovePlanet(planetTransform, pc, null, 2f);
							PositionReflector(planetTransform, prevPt);
							wallAlarm = Random.Range(5, 10);
						}
						else if (planetsSincePortal > 18)
						{
							// Endurance portals appear only after more than 18 recycled planets,
							// and PositionPortal then zeroes the count.
							PositionPortal(prevPt, planetTransform);
						}
					}
					else if (GameManager.Instance.currentLevel > 5)
					{
						planetsSincePortal++;
						planetsSinceWall++;

						if (planetsSinceWall == wallAlarm)
						{
							MovePlanet(planetTransform, pc, null, 2f);
							PositionReflector(planetTransform, prevPt);
							wallAlarm = Random.Range(5, 10);
						}
					}
					
					planetCounter ++;
					if (planetCounter == GameManager.Instance.levelLength && !GameManager.Instance.isEndurance)
					{
						planetControllers[i].SetFinalPlanet();
					}
				}
			}
		}
	}

	public Transform[] GetPositionsAbovePoint(Vector3 point, int maxLength)
	{
		List<Transform> positions = new List<Transform>();
		int count = 0;
		// Keyed by list index, so the sorted heights map back to both lists; inactive planets are
		// skipped.
		Dictionary<int, float> planetHeights = new Dictionary<int, float>();
		int counter = 0;
		foreach (var planetTransform in planetTransforms)
		{
			if (planetTransform.gameObject.activeSelf)
				planetHeights.Add(counter, planetTransform.position.y);
			counter++;
		}
		PlanetController lastPlanetController = null;

		// Planets are walked from lowest to highest; up to maxLength+1 above the point are
		// returned, and the last one collected is activated. With none above the point,
		// lastPlanetController stays null.
		foreach (var item in planetHeights.OrderBy(n => n.Value))
		{
			if (item.Value > point.y)
			{
				positions.Add(planetTransforms[item.Key]);
				count++;
				lastPlanetController = planetControllers[item.Key];
				if (count > maxLength)
					break;
			}
		}
		lastPlanetController.ActivatePlanet(false);

		return positions.ToArray();
	}

	public void ActivateSpecificPlanet(Vector3 pos)
	{
		// Activates every planet that lies below pos; the shared index works because CreatePlanet
		// fills both lists together.
		int counter = 0;
		foreach (var item in planetTransforms)
		{
			if(item.position.y < pos.y)
			{
				planetControllers[counter].ActivatePlanet(true);
			}
			counter++;
		}
	}
}
