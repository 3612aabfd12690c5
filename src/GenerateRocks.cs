/*
 * Spawns three copies of prefab at each rocksArray point in order, 0.2 s apart, so four points
 * give twelve rocks over about 2.4 s.
 */
using UnityEngine;
using System.Collections;

public class GenerateRocks : MonoBehaviour {
    float timeCount;
    public Transform[] rocksArray;
    public Transform prefab;

    void Start() {
        timeCount = 0;
        StartCoroutine(CreateRocks());
    }

    IEnumerator CreateRocks() {
        for (int i = 0; i < rocksArray.Length; i++) {
            for (int j = 0; j < 3; j++) {
                Instantiate(prefab, rocksArray[i].position, Quaternion.identity);
                yield return new WaitForSeconds(0.2f);
            }
        }
    }

    void Update() {

    }
}
