/*
 * Inspector toggles that set or clear oldTutorial on the shared new-game tutorial data, each
 * resetting itself after one use so it acts like a button.
 */
using UnityEngine;

public class TestProgressTime : MonoBehaviour {
    [SerializeField]
    private EditorOnly editorOnly;
    
    [System.Serializable]
    private class EditorOnly {
        public bool start;
        public bool stop;
    }
    
    private void OnValidate() {
        if( editorOnly.start ) {
            ShareTutorial.Instance.GetNewGameTutorialData().oldTutorial = true;
            editorOnly.start = false;
        }
        if( editorOnly.stop ) {
            ShareTutorial.Instance.GetNewGameTutorialData().oldTutorial = false;
            editorOnly.stop = false;
        }
    }
}
