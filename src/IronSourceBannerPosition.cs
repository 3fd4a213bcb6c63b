/*
 * Banner placement values with explicit codes: one for top, two for bottom.
 */
using UnityEngine;

public enum IronSourceBannerPosition
{
	TOP = 1,
	BOTTOM = 2
}
