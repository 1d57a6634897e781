using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SandboxCardboardBox : MonoBehaviour
{
    public GameObject particle;
    public GameObject LoadingDataPrefab;
    public Transform[] positions;
    public Transform pool;
    public Button startButton;
    int lastTriggerFrame = 0;
    Rigidbody StartingRessource, Prison, GameDuration;
    
    void Start()
    {
        // Discrete du bouton
        startButton.interactable = false;

        // Debug de la cohérence des slots
        if(positions.Length < 3)
            Debug.LogError("Il faut plus de positions pour le sandbox cardboard box");
    }



    void OnTriggerEnter(Collider col)
    {
        // Check si le collider est un rigidbody
        Rigidbody rb = col.attachedRigidbody;
        if(rb == null) return;

        // Check Delay
        if(CheckDelay()) return;

        // Tout check pour voir quoi triggerer
        bool check1 = TriggerRessource(rb); // Si le composant n'est pas present, check2 s'effectue, etc... (ainsi on check que seulement le necessaire)
        bool check2 = !check1 && TriggerPrison(rb);
        bool check3 = !check1 && !check2 && TriggerTime(rb);

        // Si l'un des 3 check est validé
        if(check1 || check2 || check3)
        {
            // Creation de la particule
            CreateParticule();

            // Activation du bouton pour lancer la partie
            if(StartingRessource != null && Prison != null && GameDuration != null)
            {
                // Bouton enabled
                startButton.interactable = true;
                startButton.onClick.RemoveListener(StartSandBoxGame); // déjà ajouté si un slot change alors que les 3 sont remplis
                startButton.onClick.AddListener(StartSandBoxGame);

                // Animation
                startButton.transform.DOScale(Vector3.zero,0.5f).SetEase(Ease.Flash, 2,1);
            }
        }

    }

    public void StartSandBoxGame()
    {
        // Loading Data Courier
        var courier = Instantiate(LoadingDataPrefab, Vector3.zero, Quaternion.identity).GetComponent<LoadingDataCourier>();

        // State prison
        int prisonId;
        if(Prison == null)
            prisonId = Random.Range(1, 5);          // Inclusive 1, exclu 5 donc seulement 1 - 4
        else if(!int.TryParse(Prison.name.Substring(6), out prisonId))
            Debug.LogFormat("Could not get prison id from the object {0}", Prison.name);

        // State du depart
        Ressource CR = StartingRessource != null ? StartingRessource.GetComponent<Ressource>() : null;
        if(CR == null)  // Si aucune CR utiliser une random
        {
            var Ressources = FindObjectsOfType<Ressource>();
            CR = Ressources[Random.Range(0, Ressources.Length)];
        }

        StarterPack SP = null;
        StarterPack[] allPack = TabReader.Instance.SandboxStarterPack;
        switch(CR.Type)
        {
            case "Cigarette":
                SP = allPack[0];
            break;

            case "Erotic Letter":
                SP = allPack[1];
            break;

            case "Rope":
                SP = allPack[2];
            break;

            default:
                SP = allPack[0];
                Debug.LogErrorFormat("Found type {0} instead of supposed value.",CR.Type);
            break;
        }

        // State Day sur int.Parse
        int dayCount = 0;
        if(GameDuration != null)
            dayCount = int.Parse(GameDuration.name.Substring(5));  // Retire Clock du nom pour obtenir le nombre de jours
            
        // Lancement de la partie
        {
            var data = courier.data;
            data.saveID = PreloadingManagerCommon.Instance.ReturnUnusedSaveID().ToString();
            data.version = PlatformManager.version;
            data.newSave = true; // fresh save
            data.FirstDay = true; // Force premier jour
            data.Meubles = (prisonId == 4) ? new string[1] {"Shelf Drawer,Meuble,0.5,0.2,1,0,180,0,1"} : new string[1] {"Shelf Drawer,Meuble,0.6,0.2,1,0,180,0,1"}; //Shelf Drawer, as default object
            data.GameMode = "Sandbox," + prisonId + ",SkipTutorial,0"; // Fresh data
            data.StarterPack = SP;
            data.dayMax = dayCount;
            Debug.LogFormat("Starting sandbox mode in prison {0} with starting items {1} and duration {2}.",prisonId, CR.Type, dayCount);
            LoadingManager.Instance.ChangeScene("prison" + prisonId);
        }
    }

    bool CheckDelay()
    {
        int previousFrame = lastTriggerFrame;
        lastTriggerFrame = Time.frameCount;
        return lastTriggerFrame == previousFrame;
    }

    bool TriggerRessource(Rigidbody rb)
    {
        // find ressource
        Ressource ressource = rb.GetComponent<Ressource>();
        if(ressource == null) return false;

        // update la valeur de la reference (des starting ressource) et de la la position
        TriggerGeneric(rb, pool ,ref StartingRessource);
        Transform pos = positions[0]; // la position des objects
        
        // Si y'a pas d'objects, active la premiere ligne
        if(StartingRessource != null)
        {
            int index = 0;
            switch(StartingRessource.name)
            {
                case "Cigarette":
                    index = 1;
                break;

                case "Erotic Letter":
                    index = 2;
                break;

                case "Rope":
                    index = 3;
                break;

                default:
                    index = 0;
                break;
            }

            // activation de la bonne ligne
            for (int i = 0; i < pos.childCount; i++)
            {
                if(pos.GetChild(i).GetComponent<Image>())
                    pos.GetChild(i).gameObject.SetActive(i == index);
            }
        }
        else
        {
            for (int i = 0; i < pos.childCount; i++)
            {
                if(pos.GetChild(i).GetComponent<Image>())
                    pos.GetChild(i).gameObject.SetActive(i == 0);
            }
        }

        return true;
    }

    bool TriggerPrison(Rigidbody rb)
    {
        // check si le nom commence par prison
        if(!rb.name.StartsWith("Prison")) return false;

        // update la valeur de la reference et de la position
        TriggerGeneric(rb, pool ,ref Prison);
        Transform pos = positions[1];

        // check si y'a un object
        if(Prison != null)
        {
            // Met en surbrillance la prison voulue
            int prisonId = int.Parse(Prison.name.Substring(6));
            for (int i = 0; i < pos.childCount; i++)
            {
                if(pos.GetChild(i).GetComponent<Image>())
                    pos.GetChild(i).gameObject.SetActive(i == prisonId);
            }
        }
        else
        {
            for (int i = 0; i < pos.childCount; i++)
            {
                if(pos.GetChild(i).GetComponent<Image>())
                    pos.GetChild(i).gameObject.SetActive(i == 0);
            }
        }

        return true;
    }

    bool TriggerTime(Rigidbody rb)
    {
        // check si le nom commence par clock
        if(!rb.name.StartsWith("Clock")) return false;

        // update la valeur de la reference et de la position
        TriggerGeneric(rb, pool ,ref GameDuration);
        Transform pos = positions[2];

        // check si y'a un object
        if(GameDuration != null)
        {
            // desactive les inactif
            pos.GetChild(0).gameObject.SetActive(false);

            // int parse
            int dayCount = int.Parse(GameDuration.name.Substring(5)); // Retire Clock du nom pour obtenir le nombre de jours

            // Active les actif et met en texte le bon jour
            pos.GetChild(1).gameObject.SetActive(true);
            pos.GetChild(1).GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text = dayCount.ToString();
        }
        else
        {
            for (int i = 0; i < pos.childCount; i++)
            {
                pos.GetChild(i).gameObject.SetActive(i == 0);
            }
        }

        return true;
    }

    static void TriggerGeneric(Rigidbody new_choice, Transform position, ref Rigidbody reference)
    {
        // Check si la reference est differente de new_choice
        bool changed = reference != new_choice;

        // Check si a la reference y'a qqc
        bool hadReference = reference != null;

        // Vu qu'il faut supprimer l'ancienne valeur pour ajouter une nouvelle, il faut faire le test en premier
        if(hadReference)
        {
            MenuObject menuObject = reference.GetComponent<MenuObject>();
            if(menuObject != null)
            {
                menuObject.ResetOverride(); // Retire l'override
                menuObject.ResetPos(); // Reprend sa position de base

                menuObject.gameObject.SetActive(true); // active l'object précédent comme il était actif de base

                reference = null; // reset
            }
            else
            {
                Debug.LogErrorFormat("Could not find a menu object on object {0} while removing", reference.name);
            }
        }

        // Detect le nouvel object
        if(changed)
        {
            MenuObject menuObject = new_choice.GetComponent<MenuObject>();
            if(menuObject != null)
            {
                menuObject.Override(position); // active l'override
                menuObject.ResetPos(); // Reprend sa position de base

                menuObject.gameObject.SetActive(false); // désactive l'object comme il était inactif de base

                reference = new_choice; // reset
            }
            else
            {
                Debug.LogErrorFormat("Could not find a menu object on object {0} while adding", new_choice.name);
            }
        }
    }

    void CreateParticule()
    {
        // check si y'a une particule
        if(particle == null) return;

        // creation de l'object
        GameObject _particle = PoolingManager.Create(particle, transform.position, transform.rotation, Clusters.Particle, false);

        // set le numerique (numerique == "" enleve le text du camera look at). vu que c'est pas une toilette, le check le numerique est inutile.  
        CameraLookAt look_at = _particle.GetComponentInChildren<CameraLookAt>();
        if(look_at != null)
            look_at.Numerique(string.Empty);
    }
}
