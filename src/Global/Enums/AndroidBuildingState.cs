/*
 * Building states valued 1 to 5; no member has value 0.
 */
namespace CIGEnums
{
	public enum AndroidBuildingState
	{
		STATE_DRAGGING = 1,
		STATE_BUILDING,
		STATE_ACTIVE,
		STATE_UPGRADING,
		STATE_DEMOLISHING
	};
}
