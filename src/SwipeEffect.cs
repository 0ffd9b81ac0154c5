/*
 * Controls a group of particle systems: Appear restarts them, Disappear stops them and hides the
 * object after effectLifeTime, and SelfDestroy stops emission and destroys the object after the
 * same delay.
 */
using System.Collections;
using UnityEngine;

public class SwipeEffect : MonoBehaviour {
    [SerializeField]
    private float effectLifeTime = 1.0f;
    
    public ParticleSystem[] effects;
    
    private IEnumerator appearEffect;
    
    private void Awake() {
    }

    private void OnDisable() {
        appearEffect = null;
    }

    public void SelfDestroy () {
        for( int i = 0,max = effects.Length; i < max; i++) {
            effects[ i ].enableEmission = false;
        }
        StartCoroutine( "Death" );
    }

    private IEnumerator Death() {
        yield return new WaitForSeconds( effectLifeTime );
        Destroy( gameObject );
    }
    
    
    public void Appear()
    {
        if( appearEffect != null) {
            StopCoroutine( appearEffect );
            appearEffect = null;
        }
        // Toggling off and on restarts the object; deactivating also stops this component's
        // running coroutines, such as a pending Hide, so it cannot hide the effect just shown.
        gameObject.SetActive( false );
        gameObject.SetActive (true);
        for (int i=0; i<effects.Length; i++) {
            effects[i].enableEmission = true;
            effects[i].Play (true);
        }
    }
    public void Disappear()
    {
        for (int i=0; i<effects.Length; i++) {
            effects[i].enableEmission = false;
            effects[i].Stop (true);
        }
        // An inactive object cannot start coroutines, so hiding is skipped; the particles are
        // already stopped above.
        if( gameObject.activeSelf == false) {
            return;
        }
        
        var coroutine = Hide();
        
        StartCoroutine( coroutine );
        
    }
    
    private IEnumerator Hide () {
        yield return new WaitForSeconds (effectLifeTime);
        appearEffect = null;
        gameObject.SetActive (false);
    }
}
