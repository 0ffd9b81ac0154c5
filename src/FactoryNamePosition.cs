/*
 * When enabled, sends this object's world position for its serialized factory type to the
 * GUI_TownB_Properties singleton, and does nothing if that singleton is absent.
 */
using UnityEngine;

public class FactoryNamePosition : MonoBehaviour
{
	[SerializeField] private Share.FACTORY_TYPE _factoryType;

	private void OnEnable()
	{
		var tb = SingletonMonoBehaviour<GUI_TownB_Properties>.instance;
		if (tb == null) {
			return;
		}

		tb.SetFactoryNamePosition(_factoryType, transform.position);
	}
}
