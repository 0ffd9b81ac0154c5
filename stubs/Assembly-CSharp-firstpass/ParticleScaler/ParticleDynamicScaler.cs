// Stand-in for the particle scaling asset (ParticleDynamicScaler): it holds the scale asked for its particle
// effect. Particles are not drawn here, so nothing is scaled.
using UnityEngine;

public class ParticleDynamicScaler : MonoBehaviour
{
	public float particleScale = 1f;
}
