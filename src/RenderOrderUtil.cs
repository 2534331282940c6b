/*
 * Derives a panel's sorting order from a Y coordinate, so a higher Y gives a lower order.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public static class RenderOrderUtil {

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static void ModifyRenderOrder( this UIPanel tPanel, ERenderLayer rLayer, float targetY){

		if (tPanel) {
			
			// For example, targetY 2 and layer 3 give -80 - 10000 + 3 = -9917.
			tPanel.sortingOrder = - Mathf.FloorToInt (targetY * 40) - 10000 + (int)rLayer;
		}
	}
}
