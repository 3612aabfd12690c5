/*
 * On start, hides all 25 barriers, then shows 10 distinct ones picked at random, rerolling any
 * pick that is already visible.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class RoadBarriesManager : MonoBehaviour {
    [SerializeField]
    private Transform[] roadBarries;
    private bool[] barriesValue;
    private int barriesCount = 25;
    private int barriesAppearCount = 10;

    // Use this for initialization
    void Start() {
        AssignBarries();
    }

    private void AssignBarries() {
        barriesValue = new bool[barriesCount];
        int i = 0;
        // roadBarries needs at least 25 entries. Integer Random.Range excludes its upper bound, so
        // picks fall in 0..24.
        for (int j = 0; j < barriesCount; j++) {
            roadBarries[j].gameObject.SetActive(false);
        }
        // The rerolls always end, because at most 10 of the 25 barriers are on.
        while (i < barriesAppearCount) {
            int pick = Random.Range(0, barriesCount);
            while(roadBarries[pick].gameObject.activeSelf) {
                pick = Random.Range(0, barriesCount);
            }
            roadBarries[pick].gameObject.SetActive(true);
            i++;
        }
    }

    // Update is called once per frame
    void Update() {
    }
}
