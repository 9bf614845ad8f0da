/*
 * In endurance mode only, raises the endurance level and refreshes planet difficulty once in every
 * ten circle hits.
 */
using UnityEngine;
using ZalviZo;

public class EnduranceManager : MonoBehaviour {
    void Start () {
        GameManager.circleHit += CircleHit;
    }

    void CircleHit(int circles) {

        if (!GameManager.Instance.isEndurance) {
            return;
        }

        // Counts of 1, 11 and 21 leave a remainder of 1, so the level rises on the first circle of
        // each ten.
        int levelCircles = circles % 10;
        Debug.Log("Endurance number = " + levelCircles.ToString());

        if (levelCircles == 1) {
            GameManager.Instance.enduranceLevel++;
            PlanetManager.Instance.UpdateDifficulty();
        }        
    }
}
