/*
 * Filters UI raycasts on an Image so that only points over sprite pixels with nonzero alpha count
 * as hits. The screen point becomes a local point, is shifted to a bottom-left origin, then is
 * mapped to a texel of the sprite's texture rect. Most image types stretch that mapping over the
 * whole rect, while sliced images keep the borders at one to one. The texture must be readable;
 * otherwise the component logs an error and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Default.Utils
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(Image))]
    public class RaycastMask : MonoBehaviour, ICanvasRaycastFilter
    {
        private Image _image;
        private Sprite _sprite;

        void Start()
        {
            _image = GetComponent<Image>();
        }

        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            _sprite = _image.sprite;
            RectTransform rt = (RectTransform)transform;
            Vector2 localPoint;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, sp, eventCamera, out localPoint);
            // localPoint is relative to the pivot; adding pivot times size moves the origin to the
            // bottom-left corner, so with pivot 0.5 in a 200-wide rect local -50 becomes 50.
            Vector2 spriteSpacePoint = new Vector2(localPoint.x + rt.pivot.x * rt.rect.width, localPoint.y + rt.pivot.y * rt.rect.height);
            Rect spriteRect = _sprite.textureRect;
            Rect r = rt.rect;
            int x = 0;
            int y = 0;
            switch (_image.type)
            {
                default:
                    // Proportional mapping: 50 of 200 in a sprite rect starting at 0 with width 64
                    // gives texel 16.
                    x = Mathf.FloorToInt(spriteRect.x + spriteRect.width * spriteSpacePoint.x / r.width);
                    y = Mathf.FloorToInt(spriteRect.y + spriteRect.height * spriteSpacePoint.y / r.height);
                    break;
                case UnityEngine.UI.Image.Type.Sliced:
                    Vector4 border = _sprite.border;

                    if (spriteSpacePoint.x < border.x)
                    {
                        x = Mathf.FloorToInt(spriteRect.x + spriteSpacePoint.x);
                    }
                    else if (spriteSpacePoint.x > r.width - border.z)
                    {
                        x = Mathf.FloorToInt(spriteRect.x + spriteRect.width - (r.width - spriteSpacePoint.x));
                    }
                    else
                    {
                        // The middle band stretches: rect width 300, left and right borders 10,
                        // sprite width 64 and point 150 give 10 + 140 / 280 * 44 = 32.
                        x = Mathf.FloorToInt(spriteRect.x + border.x + (spriteSpacePoint.x - border.x) / (r.width - border.x - border.z) * (spriteRect.width - border.x - border.z));
                    }

                    if (spriteSpacePoint.y < border.y)
                    {
                        y = Mathf.FloorToInt(spriteRect.y + spriteSpacePoint.y);
                    }
                    else if (spriteSpacePoint.y > r.height - border.w)
                    {
                        y = Mathf.FloorToInt(spriteRect.y + spriteRect.height - (r.height - spriteSpacePoint.y));
                    }
                    else
                    {
                        y = Mathf.FloorToInt(spriteRect.y + border.y + (spriteSpacePoint.y - border.y) / (r.height - border.y - border.w) * (spriteRect.height - border.y - border.w));
                    }
                    break;
            }
            try
            {
                Color pixel = _sprite.texture.GetPixel(x, y);
                return pixel.a > 0;
            }
            catch (UnityException e)
            {
                Debug.LogError("Mask texture not readable, set your sprite to Texture Type 'Advanced' and check 'Read/Write Enabled'");
                Destroy(this);
                return false;
            }
        }
    }
}
