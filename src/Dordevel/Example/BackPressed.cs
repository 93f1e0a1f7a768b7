/*
 * Unity component that loads DordevelAdsTestScene when Escape is pressed, checked each frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Dordevel.Example
{
    public class BackPressed : MonoBehaviour
    {
        // Update is called once per frame
        void Update()
        {
            // GetKeyDown is true only on the frame the key goes down, so holding Escape loads
            // once.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                SceneManager.LoadScene("DordevelAdsTestScene");
            }
        }
    }
}
