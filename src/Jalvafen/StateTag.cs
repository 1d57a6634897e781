/*
 * Shows a boolean as a colored piece and an icon: SetState stores the value and applies the
 * positive or negative color and sprite, and it finds the ColorPiece and State children on first
 * use.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalvafen
{
    public class StateTag : MonoBehaviour
    {

        public bool value;

        /// <summary>
        /// These colors are defaults that Inspector values replace; the sprites have no default.
        /// </summary>
        public Color positiveColor = Color.green;
        public Color negativeColor = Color.red;

        public Sprite positiveImg;
        public Sprite negativeImg;

        Image colorPiece;
        Image stateImg;

        bool initialized;

        void Initialize()
        {
            if (initialized)
            {
                return;
            }
            colorPiece = transform.Find("ColorPiece").GetComponent<Image>();
            stateImg = transform.Find("State").GetComponent<Image>();

            initialized = true;
        }

        public void SetState(bool newState)
        {
            Initialize();

            value = newState;

            colorPiece.color = value ? positiveColor : negativeColor;
            stateImg.sprite = value ? positiveImg : negativeImg;
        }
    }
}
