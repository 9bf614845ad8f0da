/*
 * Keeps a column of pooled background cubes scrolling past the camera by moving any cube that
 * drops below the view back up to a spawn height. currentPos is the shared spawn cursor: it starts
 * ten units below the camera, cubes are placed at its height, and it then climbs by a random 3 to
 * 8 units. Start places 20 pairs of cubes, Update recycles cubes every frame, and a switch to
 * Gameplay resets the cursor and sends every cube far down so it is placed again.
 */
using System.Collections.Generic;
using UnityEngine;
using ZalviZo;

public class BackgroundCubeManager : MonoBehaviour {

    List<Transform> shapes;

    Vector3 currentPos;
    public Camera cam;

    /// <summary>
    /// These are viewport x limits for the random horizontal position. Since 0 to 1 spans the
    /// visible width, a range of -0.5 to 1.5 lets cubes sit past either edge.
    /// </summary>
    float minFromMiddle = -0.5f;
    float maxFromMiddle = 1.5f;

    /// <summary>
    /// Range of the random vertical gap, in world units, between one spawn height and the next.
    /// </summary>
    float maxDist = 8, minDist = 3;

	void Start () {
        shapes = new List<Transform>();

        currentPos = new Vector3(0, cam.transform.position.y - 10, 0);

        CreateInitialShapes();

        GameManager.stateChanged += GameManager_StateChanged;
    }	
	
	void Update () {
        PositionAllShapes();
    }

    void PositionAllShapes() {

        bool spawnNew = false;

        foreach (var shape in shapes) {
            // A viewport y below 0 means the cube is under the bottom of the screen and can be
            // reused.
            if (cam.WorldToViewportPoint(shape.position).y < 0) {

                //calclate postion
                Vector3 pos = cam.WorldToViewportPoint(currentPos);
                pos.x = Random.Range(minFromMiddle, maxFromMiddle);

                shape.transform.position = cam.ViewportToWorldPoint(pos);

                // Cubes nearer the horizontal centre are pushed deeper. For x = 0 the offset is
                // 30, and for x = 10 it is 20.
                float zOff = 30 - Mathf.Abs(shape.transform.position.x);

                shape.transform.position = shape.transform.position + Vector3.forward * zOff;

                spawnNew = true;
            }
        }

        // The cursor moves up at most once per frame, so every cube recycled in the same frame
        // gets the same height.
        if (spawnNew) {
            currentPos = currentPos + Vector3.up * Random.Range(minDist, maxDist);
        }
    }

    void CreateInitialShapes() {
        // Each pass places two cubes at one height and then advances the cursor, giving 40 shapes
        // in total.
        for (int i = 0; i < 20; i++) {

            var cube = ObjectPooler.Instance.GetObject("Cube");
            cube.SetActive(true);

            Vector3 viewportPos = cam.WorldToViewportPoint(currentPos);
            viewportPos.x = Random.Range(minFromMiddle, maxFromMiddle);

            cube.transform.position = cam.ViewportToWorldPoint(viewportPos);

            float zOff = 30 - Mathf.Abs(cube.transform.position.x);

            cube.transform.position = cube.transform.position + Vector3.forward * zOff;
            // A 45 degree turn about z shows each cube as a diamond.
            cube.transform.localEulerAngles = new Vector3(0, 0, 45);

            shapes.Add(cube.transform);

            //just for the offset
            cube = ObjectPooler.Instance.GetObject("Cube");
            viewportPos = cam.WorldToViewportPoint(currentPos);
            viewportPos.x = Random.Range(minFromMiddle, maxFromMiddle);

            cube.transform.position = cam.ViewportToWorldPoint(viewportPos);

            zOff = 30 - Mathf.Abs(cube.transform.position.x);

            cube.transform.position = cube.transform.position + Vector3.forward * zOff;
            cube.transform.localEulerAngles = new Vector3(0, 0, 45);

            shapes.Add(cube.transform);

            currentPos = currentPos + Vector3.up * Random.Range(minDist, maxDist);
        }
    }

    void GameManager_StateChanged(GameState state) {

        // Every state change resets the spawn cursor to ten units below the camera.
        currentPos = new Vector3(0, cam.transform.position.y - 10, 0);

        if (state == GameState.Gameplay) {
            // The index also advances inside the loop, so each pass handles a pair. Putting a cube
            // at y -10000 leaves it below the view, so PositionAllShapes recycles it at once.
            for (int i = 0; i < shapes.Count; i++) {
                shapes[i].position = Vector3.up * -10000;
                i++;
                shapes[i].position = Vector3.up * -10000;

                PositionAllShapes();
            }
        }
    }
}
