using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        // Height calibration: both grips held fill the ring, then the offsets are saved and the game goes back.
        static partial void BuildCalibration(ref bool built)
        {
            built = true;
            Rig(Vector3.zero);
            var panel = Obj("CalibrationPanel", new Vector3(0, 1.5f, 1));
            panel.AddComponent<CalibratorUI>();
            var canvas = Obj("Canvas", panel.transform);
            canvas.AddComponent<Canvas>();
            Label("Text", canvas.transform, "Hold both grips");
            Obj("TimerUI", canvas.transform).AddComponent<Image>();
            Obj("ValidationIcon", canvas.transform).AddComponent<Image>();
        }
    }
}
