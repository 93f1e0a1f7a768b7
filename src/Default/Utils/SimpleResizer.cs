/*
 * Sets this element's height, from the context menu, to the summed sizeDelta heights of the listed
 * transforms plus additionHeight: heights 40 and 60 with 10 added give 110.
 */
using UnityEngine;

namespace Default.Utils
{
    public class SimpleResizer : MonoBehaviour
    {
        [SerializeField]
        RectTransform[] followTransforms;
        [SerializeField]
        float additionHeight;

        RectTransform myTransform;
        RectTransform parentTransform;

        [ContextMenu("Resize")]
        void RefreshSize()
        {
            if (myTransform == null)
            {
                myTransform = GetComponent<RectTransform>();
                parentTransform = transform.parent.GetComponent<RectTransform>();
            }
            float height = 0;
            for (int i = 0; i < followTransforms.Length; i++)
            {
                // sizeDelta.y equals the height only for transforms whose anchors are not
                // stretched vertically.
                height += followTransforms[i].sizeDelta.y;
            }
            myTransform.sizeDelta = new Vector2(myTransform.sizeDelta.x, height + additionHeight);
        }
    }
}
