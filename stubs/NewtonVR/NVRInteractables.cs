// Stand-in for NewtonVR's interactable registry: which colliders belong to which interactable.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace NewtonVR
{
    /// <summary>
    /// Only each item's collider list is kept; NewtonVR's collider-to-item lookup, GetInteractable,
    /// is absent here.
    /// </summary>
    public class NVRInteractables : MonoBehaviour
    {
        static readonly Dictionary<NVRInteractable, Collider[]> registered = new Dictionary<NVRInteractable, Collider[]>();

        static NVRInteractables()
        {
            EngineLoop.Resetting += () => registered.Clear();
        }

        public static void Register(NVRInteractable item, Collider[] colliders)
        {
            registered[item] = colliders ?? new Collider[0];
        }

        public static void Deregister(NVRInteractable item)
        {
            registered.Remove(item);
        }

        internal static KeyValuePair<NVRInteractable, Collider[]>[] Snapshot()
        {
            return registered.ToArray();
        }
    }
}
