/*
 * Supplies a description attribute whose text is looked up by key in UIBaseResources.
 */
using System.ComponentModel;

using EvraRen.UI.Base.Properties;

namespace EvraRen.UI.Base
{
	internal class LocalizedDescriptionAttribute : DescriptionAttribute
	{
		public LocalizedDescriptionAttribute(string key) : 
			base(UIBaseResources.ResourceManager.GetString(key))
		{
		}
	}
}
