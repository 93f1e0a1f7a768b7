// Stands in for the publisher plugin's native ad button, which the AdMob adapter names; no native ad is loaded here.
using UnityEngine;

namespace Dordevel.UI
{
    public class DordevelButton : MonoBehaviour
    {
    }
}
