/*
 * Routes a requested 2D effect type to the matching effect component and passes its arguments
 * through; any other enum value does nothing.
 */
using UnityEngine;
using RootMotion;

internal class EffectController : Singleton <EffectController> {

	[SerializeField]
	private Effect2DMoveIcon effectMoveIcon;

	[SerializeField]
	private EffectPickupProgress effectPickupingProgress;

	public void CreateEffect (Effect2DType type, IEffect2DArgs args)
	{
		switch (type) {
		case Effect2DType.MoveIcon:
			
			effectMoveIcon.Init (args);
			break;

		case Effect2DType.PickupProgress:

			effectPickupingProgress.Init (args);
			break;
		}
	}
}
