using UnityEngine;

public class Utility {

	/// <summary>
	/// True when the layer is one of the mask's layers.
	/// </summary>
	public static bool SameLayer(int layer, LayerMask mask) {
		return (mask.value & (1 << layer)) != 0;
	}
}
