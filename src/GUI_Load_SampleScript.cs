/*
 * Test harness with two on-screen buttons that call StartLoad and EndLoad on a
 * GUI_Load_Properties.
 */
using UnityEngine;

public class GUI_Load_SampleScript : MonoBehaviour {

    [SerializeField]
    private GUI_Load_Properties loadProp;

    void OnGUI()
    {
        if (GUI.Button(new Rect(10, 10, 100, 100), "StartLoad"))
        {
            loadProp.StartLoad();
        }

        if (GUI.Button(new Rect(110, 10, 100, 100), "EndLoad"))
        {
            loadProp.EndLoad();
        }
    }

    /// <summary>
    /// A method the loading overlay's completion message can call by name; it only writes a log
    /// line.
    /// </summary>
    void OnEndLoad()
    {
        Debug.Log("OnEndLoad");
    }
}
