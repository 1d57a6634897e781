/*
 * Supplies the calibrator's alignment target: the head transform of the first NewtonVR player
 * instance, or null when no player exists.
 */
using NewtonVR;
using System.Linq;
using Jalvafen.Contrepoids;
using UnityEngine;

namespace Jalvafen
{
    public class NVRCalibrator : Calibrator
    {
        protected override Transform ChildToAlign
        {
            get
            {
                NVRPlayer player = NVRPlayer.Instances.FirstOrDefault();
                if(player != null)
                    return player.Head.transform;

                return null;
            }
        }
    }
}
