/*
 * Three values: None, which is the default, then Test_A and Test_B.
 */
namespace ZenmeNia
{
	public enum GPType
	{
		None,
		Test_A,
		Test_B
	}
}
