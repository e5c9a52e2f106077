/// <summary>
/// The 2D interface effects that EffectController creates, and what they are given.
/// </summary>
public enum Effect2DType
{
	MoveIcon,
	PickupProgress
}

public interface IEffect2DArgs
{
	string Name { get; }
}

/// <summary>
/// Where a moving icon flies to.
/// </summary>
public enum MoveIconDestination
{
	Bag
}
