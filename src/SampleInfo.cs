/*
 * Draws an info panel on every GUI pass: a description label, then one horizontal row holding a
 * label and a button that opens a web page.
 */
using UnityEngine;

public class SampleInfo : MonoBehaviour
{
    void OnGUI()
    {
        GUILayout.Label("iTween can spin, shake, punch, move, handle audio, fade color and transparency " + "\nand much more with each task needing only one line of code.");
        GUILayout.BeginHorizontal();
        GUILayout.Label("iTween works with C#, JavaScript and Boo. For full documentation and examples visit:");
        // Returns true only in the pass where the button is clicked.
        if (GUILayout.Button("http://itween.pixelplacement.com"))
        {
            Application.OpenURL("http://itween.pixelplacement.com");
        }
        
        GUILayout.EndHorizontal();
    }
}
