using System.Collections;
using UnityEngine;
using Jalvafen.Contrepoids;
using Jalvafen.Utils;

namespace Jalvafen
{
    // Holds the player's comfort level (room-scale, standing in place, seated) for the whole session.
    public class StandingManager : MonoBehaviour
    {
        static StandingManager instance;
        public static StandingManager Instance { get { return GlobalUtils.GlobalManager(ref instance); } }

        public StandingSystemLevel level = DefaultLevel();

        public static StandingSystemLevel DefaultLevel()
        {
            return StandingSystemLevel.None;
        }

        // Puts the player back at the calibrated height for the given play layout; room-scale (None) needs nothing.
        public void ApplyLayout(int layout, bool immediate)
        {
            Debug.Log("[standing] layout " + layout + " for " + level);
            if (level == StandingSystemLevel.None)
                return;
            if (immediate)
                ApplyHeight();
            else
                StartCoroutine(ApplyNextFrame());
        }

        IEnumerator ApplyNextFrame()
        {
            yield return null;
            ApplyHeight();
        }

        void ApplyHeight()
        {
            Calibrator calibrator = FindObjectOfType<Calibrator>();
            if (calibrator != null)
                calibrator.ApplyDesiredHeight();
        }
    }
}
