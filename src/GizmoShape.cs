/*
 * Two gizmo shape choices, with Cube as the zero default.
 */
using UnityEngine;


	public enum GizmoShape {
		Cube,
		Sphere,
	}
