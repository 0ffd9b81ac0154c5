/*
 * Each time the object is enabled, gives its renderer, or its particle system's renderer when it
 * has none, a copy of the shared material with the configured render queue. The copy is destroyed
 * together with the object.
 */
using UnityEngine;

public class SetRenderQueue : MonoBehaviour {
    private Renderer _renderer;
    public int renderQueue = 3000;
    private Material _material;

    void OnEnable() {
        Set();
    }

    void Set() {
        _renderer = renderer;
        if (_renderer == null) {
            var sys = GetComponent<ParticleSystem>();
            if (sys != null) {
                _renderer = sys.renderer;
            }
        }
        if (_renderer != null) {
            // Copying leaves the shared material, and any other object using it, at its own queue.
            _material = new Material(_renderer.sharedMaterial);
            _material.renderQueue = renderQueue;
            _renderer.material = _material;
        }
    }

    void OnDestroy() {
        if (_material != null) {
            UnityEngine.Object.Destroy(_material);
        }
    }
}
