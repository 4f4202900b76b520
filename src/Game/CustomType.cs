/*
 * Two kinds, girls and boy, valued 0 and 1 in declaration order.
 */
namespace Game
{
	public enum CustomType
	{
		Custom_Girls,
		Custom_Boy
	}
}
