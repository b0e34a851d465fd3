/*
 * Limits UI raycast hits on an Image to the sprite's pixels that are not fully transparent, so
 * clicks on clear areas of an irregular button pass through. Unity calls IsRaycastLocationValid
 * for each pointer test. It maps the screen point into the rect, then into the sprite's texture
 * coordinates using either a simple stretch or a nine-slice mapping chosen by image type, and
 * reads that pixel's alpha. The Image reference is only set in Start.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Image))]
public class CustomShapeButton : MonoBehaviour, ICanvasRaycastFilter
{
    private Image _image;
    private Sprite _sprite;

    /// <summary>
    /// Describes the location in the screen space to be converted to a recttransform position and compared with the real sprite one
    /// </summary>
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        _sprite = _image.sprite;
        RectTransform imageRect = (RectTransform)transform;
        Vector2 localSp;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(imageRect, sp, eventCamera, out localSp);

        // Attention the pivot is in the center of the transform so it needs to be compensated
        Vector2 rectTransComp = new Vector2(localSp.x + imageRect.pivot.x * imageRect.rect.width, localSp.y + imageRect.pivot.y * imageRect.rect.height);
        Rect spriteRealRect = _sprite.textureRect;
        Rect rect = imageRect.rect;
        int xCoord = 0;
        int yCoord = 0;
        switch (_image.type)
        {
            case Image.Type.Simple:
            default:
                // Stretches the whole rect over the sprite's texture region: with texture rect x
                // 64, width 128 and a rect 256 wide, an offset of 128 maps to pixel 64 +
                // 128*128/256 = 128. Image types other than Sliced also land here.
                xCoord = Mathf.FloorToInt(spriteRealRect.x + spriteRealRect.width * rectTransComp.x / rect.width);
                yCoord = Mathf.FloorToInt(spriteRealRect.y + spriteRealRect.height * rectTransComp.y / rect.height);
                break;
            case Image.Type.Sliced:
                Vector4 spriteSizeOffset = _sprite.border;

                // border holds left, bottom, right and top in sprite pixels. The edge bands map
                // one to one from their own edge, while the middle band is scaled by sprite centre
                // width over rect centre width.
                if (rectTransComp.x < spriteSizeOffset.x)
                    xCoord = Mathf.FloorToInt(spriteRealRect.x + rectTransComp.x);
                else if (rectTransComp.x > rect.width - spriteSizeOffset.z)
                    xCoord = Mathf.FloorToInt(spriteRealRect.x + spriteRealRect.width - (rect.width - rectTransComp.x));
                else
                    xCoord = Mathf.FloorToInt(spriteRealRect.x + spriteSizeOffset.x + ((rectTransComp.x - spriteSizeOffset.x) / (rect.width - spriteSizeOffset.x - spriteSizeOffset.z)) * (spriteRealRect.width - spriteSizeOffset.x - spriteSizeOffset.z));

                if (rectTransComp.y < spriteSizeOffset.y)
                    yCoord = Mathf.FloorToInt(spriteRealRect.y + rectTransComp.y);
                else if (rectTransComp.y > rect.height - spriteSizeOffset.w)
                    yCoord = Mathf.FloorToInt(spriteRealRect.y + spriteRealRect.height - (rect.height - rectTransComp.y));
                else
                    yCoord = Mathf.FloorToInt(spriteRealRect.y + spriteSizeOffset.y + ((rectTransComp.y - spriteSizeOffset.y) / (rect.height - spriteSizeOffset.y - spriteSizeOffset.w)) * (spriteRealRect.height - spriteSizeOffset.y - spriteSizeOffset.w));
                break;
        }
        try
        {
            // GetPixel needs a readable texture; otherwise Unity throws, and the catch below
            // handles it.
            Color c = _sprite.texture.GetPixel(xCoord, yCoord);
            return c.a > 0;
        }
        catch (UnityException e)
        {
            Debug.LogError("Mask texture not readable, set your sprite to Texture Type 'Advanced' and check 'Read/Write Enabled'\n" + e);
            // Removing this component means this filter is not asked again for later raycasts.
            Destroy(this);
            return false;
        }
    }

    // Use this for initialization
    void Start()
    {
        _image = GetComponent<Image>();
    }
}
