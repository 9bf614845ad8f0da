/*
 * Moves a camera target up and down to follow the target transform, with x and z fixed at zero.
 * After a Reset or Gameplay state change it snaps to a start position. It then holds still for
 * four LateUpdate frames before it starts following again.
 */
using UnityEngine;
using ZalviZo;

public class CameraTargetController : MonoBehaviour
{
    private Transform trans;
    public Transform target;

    private Vector3 camStartPos;
    private int waitFrames;
    private float bossSpeed = 2;

    private void Awake()
    {
        trans = transform;
        camStartPos = trans.position;
        GameManager.stateChanged += GameManager_StateChanged;
    }

    private void LateUpdate()
    {
        if (waitFrames > 3)
        {
            // On a boss level, once the first planet is hit, the camera climbs on its own at
            // bossSpeed units per second. It jumps up to the target only when the target gets
            // ahead, so in this branch it never moves down.
            if (Singleton<GameManager>.Instance.isBossLevel && Singleton<PlanetManager>.Instance.hasHitFirst)
            {
                trans.position += (Vector3.up * Time.deltaTime)*bossSpeed;

                if(target.position.y>trans.position.y)
                {
                    trans.position = new Vector3(0, target.position.y, 0);
                }
            }
            else
            {
                trans.position = new Vector3(0, target.position.y, 0);
            }
        }
        else
        {
            waitFrames++;
        }
    }

    private void GameManager_StateChanged(GameState newState)
    {
        if (newState == GameState.Reset)
        {
            waitFrames = 0;
            trans.position = camStartPos;
        }

        if(newState==GameState.Gameplay)
        {
            waitFrames = 0;
            // Gameplay starts the view 3 units below the player.
            trans.position = new Vector3(0,Singleton<PlanetManager>.Instance.player.position.y-3,0);
        }
    }
}
