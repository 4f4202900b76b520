using System.Globalization;

namespace ZenmeNia
{
	/// <summary>
	/// What the Android device tells about itself.
	/// </summary>
	public static class TallenorCommonAndroid
	{
		/// <summary>
		/// The device's locale in Android's form, language and country joined by an underscore (zh_CN).
		/// </summary>
		public static string GetCurrentLanguage()
		{
			return CultureInfo.CurrentCulture.Name.Replace('-', '_');
		}
	}
}
