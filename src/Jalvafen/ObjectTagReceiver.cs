/*
 * Abstract target that containers hand a clicked ObjectTag to.
 */
using UnityEngine;

namespace Jalvafen
{
    public abstract class ObjectTagReceiver : MonoBehaviour
    {

        public abstract void ReceiveTag(ObjectTag tag);
    }
}
