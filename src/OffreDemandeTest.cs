/*
 * Each Space press advances a sine phase by dT·π, sets Vr to 50 plus sine times amplitude X, and
 * places a copy of obj at height (Vr − 50)·0.1, 0.5 units further right each time.
 */
using System;
using UnityEngine;

public class OffreDemandeTest : MonoBehaviour
{
    public int Vr;
    public float T;
    public float X;
    public float dT;
    private float Prev;
    private float Actual;
    public GameObject obj;
    float Xpos = -9;
    
    void Start()
    {
        dT = UnityEngine.Random.Range(0.2f, 0.6f);
        X = UnityEngine.Random.Range(0, 25);
        Vr = 50;
    }

    void Update()
    {
       if (Input.GetKeyDown(KeyCode.Space))
        {
            updateValue();
        }
    }

    void updateValue()
    {
        Prev = Mathf.Sin(T);
        T += dT * Mathf.PI;

        Actual = Mathf.Sin(T);
        // When the sine changes sign, a new step and amplitude are drawn; the int overload of
        // Random.Range excludes its maximum, so X becomes 0 to 9.
        if (Prev < 0 && Actual > 0 || Prev > 0 && Actual < 0)
        {
            dT = UnityEngine.Random.Range(0.3f, 0.6f);
            X = UnityEngine.Random.Range(0, 10);
        }
        Vr = (int)(50 + Mathf.Sin(T) * X);
        Instantiate(obj, new Vector3(Xpos, (Vr - 50) * 0.1f , 0), transform.rotation);
        Xpos += 0.5f;
    }


}
