/*
 * Returns localized text for a resource key through the shared ResourceManager of the Strings
 * class.
 */
using System.Resources;
using InfinityWarclicker;

namespace InfinityWarclicker.Platform
{
	public class Localizer
	{
    private ResourceManager _resourceManager;

		public Localizer()
		{
			_resourceManager = Strings.ResourceManager;
		}

		public string GetString(string resource)
		{
			return _resourceManager.GetString(resource);
		}
	}
}
