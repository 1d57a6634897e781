/*
 * Returns a grabbable menu item to its home pose after it has been left away from it. While the
 * item is not held and the menu is not loading, being more than respawnDistance from the target
 * local position for over 2 seconds triggers ResetPos. Home is the local pose captured in Start,
 * or the pose of a transform given to Override, which also reparents the item; ResetOverride
 * restores the original parent. ResetPos plays particles at the old and new spots and clears the
 * rigidbody velocities.
 */
using UnityEngine;

public class MenuObject : MonoBehaviour
{
    public float respawnDistance;
    public GameObject particle;

    private ParticleSystem[] _particulePool;
    private float _timer;
    private Transform _OriginParent;
    private Vector3 _localOriginPos;
    private Quaternion _localOriginRot;

    private bool _overriden;
    private Vector3 _overridePos;
    private Quaternion _overrideRot;

    protected NewtonVR.NVRInteractableItem _obj;

    private Vector3 targetPosition => _overriden ? _overridePos : _localOriginPos;
    private Quaternion targetRotation => _overriden ? _overrideRot : _localOriginRot;

    // Start is called before the first frame update
    public virtual void Start()
    {
        _particulePool = new ParticleSystem[2];
        _obj = GetComponent<NewtonVR.NVRInteractableItem>();
        _OriginParent = transform.parent;
        _localOriginPos = transform.localPosition;
        _localOriginRot = transform.localRotation;
    }

    // Update is called once per frame
    public virtual void Update()
    {
        CheckPos();
    }

    void CheckPos()
    {
        MenuManager menu = MenuManager.Instance;
        // With no MenuManager instance, the item counts as being on the menu.
        bool isOnMenu = menu != null ? !MenuManager.Instance.loading : true;
        // Distance is measured in the local space of the current parent.
        if (!_obj.IsAttached && isOnMenu && Vector3.Distance(targetPosition, transform.localPosition) > respawnDistance)
        {
            _timer += Time.deltaTime;
            if (_timer > 2)
            {
                ResetPos();
            }
        }
        else
        {
            _timer = 0;
        }
    }

    public void Override(Transform targetTransform) {
        _overriden = true;
        transform.parent = targetTransform.parent;
        _overridePos = targetTransform.localPosition;
        _overrideRot = targetTransform.localRotation;
    }

    public void ResetOverride() {
        _overriden = false;
        transform.parent = _OriginParent;
    }

    public void ResetPos()
    {
        _timer = 0;
        ParticleManagement();
        transform.localPosition = targetPosition;
        transform.localRotation = targetRotation;
        _obj.Rigidbody.velocity = Vector3.zero;
        _obj.Rigidbody.angularVelocity = Vector3.zero;
    }

    void ParticleManagement()
    {
        if(particle == null)
        {
            return;
        }

        // Two particle instances are created on the first reset and then reused, one at the object
        // and one at its home.
        if (_particulePool[0] == null)
        {
            _particulePool[0] = Instantiate(particle, transform.position, Quaternion.identity).GetComponent<ParticleSystem>();
            if (transform.parent != null)
                _particulePool[1] = Instantiate(particle, transform.parent.TransformPoint(_localOriginPos), Quaternion.identity).GetComponent<ParticleSystem>();
            else
                _particulePool[1] = Instantiate(particle, _localOriginPos, Quaternion.identity).GetComponent<ParticleSystem>();
        }

        _particulePool[0].transform.position = transform.position;
        // targetPosition is local, so it is converted through the parent into world space.
        _particulePool[1].transform.position = transform.parent != null ? transform.parent.TransformPoint(targetPosition) : targetPosition;
        _particulePool[0].Play();
        _particulePool[1].Play();
    }
}
