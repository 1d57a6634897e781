/*
 * Shows a medal for prisonName whose first child spins at 180 degrees per second. One frame after
 * Start, the object hides itself if no goal is achieved, or else picks a material by goal count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Jalvafen
{
    public class MedalManager : MonoBehaviour
    {
        public string prisonName;
        public Material[] medalMats;

        float rotY;

        // Start is called before the first frame update
        void Start()
        {
            StartCoroutine(LateStart());
        }

        IEnumerator LateStart()
        {
            // Defers the score check by one frame.
            yield return 0;
            CheckHighScore();
        }

        // Update is called once per frame
        void Update()
        {
            rotY += Time.deltaTime * 180;
            transform.GetChild(0).localRotation = Quaternion.Euler(0, rotY % 360, 0);
        }

        void CheckHighScore()
        {
            int howMuchGoal = GlobalScoreData.Instance.HowManyGoalAchieved(prisonName);
            gameObject.SetActive(!(howMuchGoal == 0));
            // One goal maps to medalMats[0], and counts above the array length clamp to the last
            // material.
            GetComponentInChildren<Renderer>(true).sharedMaterial = medalMats[Mathf.Clamp(howMuchGoal - 1, 0, medalMats.Length - 1)];
        }
    }
}
