/*
 * Places a piece of furniture at a position given relative to the room size. It then lays out its
 * joined objects along its own axes and gives them heavy, damped physics. Arcade-only furniture is
 * hidden outside arcade mode.
 */
using UnityEngine;

public class StaticFurniture : MonoBehaviour
{
    public Vector3 Pos;
    public FurnitureType type;
    public bool arcade;
    public bool tutorial;
    
    public GameObject [] JoinedObject;
    Vector3 [] JoinedObjectPosition;
    Quaternion [] JoinedObjectRotation;
    
    // Start is called before the first frame update
    void Start()
    {
        Vector3 size = JailWallManager.roomSizeWithHeight;
        Vector3 origin = JailWallManager.origin;

        // Pos is a fraction of the room size: origin (0,0,0), size (4,3,6) and Pos (0.5,0,1) give
        // (2,0,6).
        transform.position = new Vector3(origin.x + Pos.x * size.x, origin.y + Pos.y * size.y, origin.z + Pos.z * size.z);

        // Local poses are saved before the furniture moves, so they act as offsets from it.
        JoinedObjectPosition = new Vector3[JoinedObject.Length];
        JoinedObjectRotation = new Quaternion[JoinedObject.Length];
        for (int i = 0; i < JoinedObject.Length; i++)
        {
            JoinedObjectPosition[i] = JoinedObject[i].transform.localPosition;
            JoinedObjectRotation[i] = JoinedObject[i].transform.localRotation;
        }

        if(tutorial)
            transform.position += Vector3.up * GameSystemScript.Instance.TutorialHeight;
            
        if(arcade == false || GameSystemScript.Instance.ArcadeMode == true) 
        {
            if(type != FurnitureType.None)
            {
                rotationAndJoinManagement();
            }
        }
        else gameObject.SetActive(false);
    }

    void rotationAndJoinManagement(){
        //Jointure des meubles avec placement
        if(type == FurnitureType.Basic || type == FurnitureType.Robinet){
            for (int i = 0; i < JoinedObject.Length; i++)
            {
                // Rebuilds each saved offset along the furniture's current forward, right and up
                // axes, so joined objects follow its rotation.
                Vector3 pos = transform.position + transform.forward * JoinedObjectPosition[i].z + transform.right * JoinedObjectPosition[i].x + transform.up * JoinedObjectPosition[i].y;
                NVRConstrainedItem constraint = JoinedObject[i].GetComponent<NVRConstrainedItem>();
                if(constraint != null)
                    constraint.setJoint(pos, transform.rotation, JoinedObjectPosition[i]);
                JoinedObject[i].transform.position = pos;
                JoinedObject[i].transform.localRotation = JoinedObjectRotation[i];
                JoinedObject[i].SetActive(true);
                Rigidbody rigidbody = JoinedObject[i].GetComponent<Rigidbody>();
                if(rigidbody!= null){
                    rigidbody.mass = 10;
                    rigidbody.angularDrag = 2;
                    rigidbody.drag = 2;
                }
            }
        }

        if(type == FurnitureType.Robinet)
            JoinedObject[0].GetComponent<RessourceFlow>().BaseRotation = Mathf.Abs(transform.rotation.eulerAngles.y - 180);
    }
}
