/*
 * Two tween modes, FromTo (the default, zero) or To.
 */
namespace DentedPixel.LTEditor
{
	public enum LeanTweenBetween
	{
		FromTo,
		To
	}
}
