using UnityEngine;

[System.Serializable]
public class ColliderParam
{
    //permet de ressortir les caracs fondamentales d'un collider pour permettre de les changer via l'inspector en jeu
    //notamment pour Bertha qui bouge enormement avec la voiture, on peut du coup ajourter du jus au collider sans copier/coller les values manuellement

    public Vector3 center;
    public Vector3 size;
}
