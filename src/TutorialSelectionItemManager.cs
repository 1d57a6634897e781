using UnityEngine;

public class TutorialSelectionItemManager : MonoBehaviour
{
    Transform cadenasHolder;

    void Start()     
    {
        // split la liste des tutos
        string[] tutorialsDone = GuidanceManager.Instance.TutorialsDone.Split(',');

        // recupere les ressources de l'object et de ses enfants
        Ressource[] ressources = GetComponentsInChildren<Ressource>();

        cadenasHolder = transform.parent.Find("Cadenas");


        // double-for pour comparer chaque objets, pas opti mais c'est pas grave vu que c'est pas souvent
        foreach (var obj in ressources)
        {
            // Count
            bool cont = false; // Suis dans la liste ?

            foreach (var val in tutorialsDone) // Sous-tableau avec la valeur
            {
                if(obj.Type == val)
                {
                    cont = true;
                }
            }

            // Active l'objet si il est dans la liste
            obj.gameObject.SetActive(cont);

            // Desactive le cadenas si true && active seulement le cadenas le plus proche
            closestCadena(obj.transform).SetActive(!cont);
        }
    }

    GameObject closestCadena(Transform t)
    {
        float distance = 100;
        GameObject result = null;

        for (int i = 0; i < cadenasHolder.childCount; i++) // Cherche le plus proche
        {
            float dist = Vector3.Distance(t.position, cadenasHolder.GetChild(i).position);
            if(dist < distance)
            {
                distance = dist;
                result = cadenasHolder.GetChild(i).gameObject;
            }
        }

        return result;
    }
}
