/*
 * Tweens the colour of a grandchild Image over 0.5 s to match the kind of window shown. Colour
 * order is Special 0, Root 1, Furniture 2, Ressources 3, Tools 4, Jobs 5, so colors needs six
 * entries. Initialize must run before SetColor, because it finds the image and starts it at the
 * Root colour. Other ColorFor values leave the colour unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UITextureAnimator : MonoBehaviour
{
    Image texture;
    public Color[] colors;
    public void Initialize()
    {
        texture = transform.GetChild(0).GetChild(0).GetComponent<Image>();
        texture.color = colors[1];
    }

    public void SetColor(ColorFor c)
    {
        switch (c)
        {
            case ColorFor.SpecialWindow:
                texture.DOColor(colors[0], 0.5f).SetEase(Ease.InSine);
                break;
            case ColorFor.RootWindow:
                texture.DOColor(colors[1], 0.5f).SetEase(Ease.InSine);
                break;
            case ColorFor.FurnitureWindow:
                texture.DOColor(colors[2], 0.5f).SetEase(Ease.InSine);
                break;
            case ColorFor.RessourcesWindow:
                texture.DOColor(colors[3], 0.5f).SetEase(Ease.InSine);
                break;

            case ColorFor.ToolsWindow:
                texture.DOColor(colors[4], 0.5f).SetEase(Ease.InSine);
                break;

            case ColorFor.JobsWindow:
                texture.DOColor(colors[5], 0.5f).SetEase(Ease.InSine);
                break;
        }
        
    }

}
