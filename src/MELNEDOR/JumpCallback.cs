/*
 * Declares a parameterless, void-returning delegate type for jump callbacks.
 */
using UnityEngine;

namespace MELNEDOR
{
	public delegate void JumpDelegate();
}
