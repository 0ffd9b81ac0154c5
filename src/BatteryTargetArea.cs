/*
 * Flat disc marker placed by Init, sized to a radius and destroyed after its lifetime counts down
 * in Update.
 */
using UnityEngine;
public class BatteryTargetArea : MonoBehaviour {
    private float lifeTime;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // With a lifetime of zero or less the object is never destroyed here.
        if (lifeTime > 0) {
            lifeTime -= Time.deltaTime;
            if (lifeTime <= 0) {
                lifeTime = 0;
                Object.Destroy(this.gameObject);
            }
        }
    }

    public void Init(Vector3 standPos, float lifeTime, float radius) {
        transform.position = standPos;
        this.lifeTime = lifeTime;
        Vector3 scale = transform.localScale;
        // Diameter: radius 3 gives scale 6; y is flattened.
        scale.x = radius * 2;
        scale.y = 0.2f;
        scale.z = radius * 2;
        transform.localScale = scale;
    }
}
