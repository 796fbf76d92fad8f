using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using EvraRen.LicenseManager;

namespace EvraRen.Domain.DataTypes.Settings
{
	/// <summary>
	/// Attribute to restrict access to certain PropertyGridItems.
	/// </summary>
	/// <remarks>
	/// LicenseBoundAttribute must always be used along with a Browsable(false).
	/// This way the property stays hidden in the UI by default and can then be unhidden if a valid license is detected.
	/// </remarks>
	public sealed class LicenseBoundAttribute : Attribute
	{
		/// <summary>
		/// An empty array means the property needs no license; see GetBrowsable.
		/// </summary>
		private readonly LicensedFeature[] _licensedFeatures;

		/// <summary>
		/// The private field behind BrowsableAttribute.Browsable: "browsable" in the .NET Framework,
		/// the property's backing field in Mono.
		/// </summary>
		private static readonly FieldInfo BrowsableField =
			typeof(BrowsableAttribute).GetField("browsable", BindingFlags.NonPublic | BindingFlags.Instance) ??
			typeof(BrowsableAttribute).GetField("<Browsable>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance);

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="licensedFeatures">LicensedFeatures to bind to property</param>
		public LicenseBoundAttribute(params LicensedFeature[] licensedFeatures)
		{
			_licensedFeatures = licensedFeatures;
		}

		/// <summary>
		/// When true, the property is hidden while UI access is restricted, whatever the licenses.
		/// </summary>
		public Boolean RequiresFullUiAccess { get; set; }

		/// <summary>
		/// Evaluated at every read, so it reflects the current license and UI state, not the state
		/// when the attribute was created.
		/// </summary>
		private Boolean Browsable { get { return GetBrowsable(RequiresFullUiAccess, _licensedFeatures); } }

		/// <summary>
		/// Evaluates if any of the passed LicensedFeatures is licensed and full UI access is not required but restricted.
		/// Returns false if none of the licensed features is licensed or if full UI access is required but restricted.
		/// </summary>
		/// <param name="requiresFullUiAccess">True if full UI access is required to unlock the feature</param>
		/// <param name="licensedFeatures">LicensedFeatures</param>
		/// <returns>Flag if access to the feature is permitted (based on licences and UI restrictions)</returns>
		private static Boolean GetBrowsable(Boolean requiresFullUiAccess, params LicensedFeature[] licensedFeatures)
		{
			ILicenseMapper mapper = RegistrationManager.Instance.CurrentMapper;
			// With no features given the property is visible. Otherwise one licensed feature is
			// enough.
			var browsable = licensedFeatures.Length == 0 || licensedFeatures.Any(item => mapper.GetFeatureBool(item));

			// A UI restriction overrides any license result.
			if (requiresFullUiAccess && RegistrationManager.Instance.IsUiAccessRestricted)
			{
				browsable = false;
			}

			return browsable;
		}


		/// <summary>
		/// Finds all PropertyDescriptors using LicenseBoundAttribute in the specified Type and
		/// sets the browsable flag of the corresponding BrowsableAttribute accordingly.
		/// </summary>
		/// <param name="type">The type to process.</param>
		/// <param name="throwOnMissingBrowsableAttribute">Specifies if an InvalidOperationException should be thrown if the linked BrowsableAttribute is missing.</param>
		public static void AdjustBrowsableAttributesInType(Type type, Boolean throwOnMissingBrowsableAttribute)
		{
			foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(type))
			{
				// Returns null when the property has no LicenseBoundAttribute, and that property
				// is skipped.
				var licenseBoundAttribute = property.Attributes[typeof(LicenseBoundAttribute)] as LicenseBoundAttribute;
				if (licenseBoundAttribute != null)
				{
					// BrowsableAttribute.No is a shared instance. Comparing against it checks that
					// the property is declared Browsable(false), so it stays hidden when no
					// license is found.
					if (throwOnMissingBrowsableAttribute && !property.Attributes.Contains(BrowsableAttribute.No))
					{
						throw new InvalidOperationException("LicenseBoundAttribute must always be present along with a Browsable(false)!");
					}
					// Without the throw check this cast may return the shared
					// BrowsableAttribute.Yes or No instance. Writing to it changes every property
					// that shares that instance.
					var browsableAttribute = (BrowsableAttribute)property.Attributes[typeof(BrowsableAttribute)];
					// BrowsableAttribute has no setter, so its private field is written through
					// reflection.
					BrowsableField.SetValue(browsableAttribute, licenseBoundAttribute.Browsable);
				}
			}
		}


		/// <summary>
		/// Sets the browsable flag of a property determined via LicenseBoundAttribute in the specified Type.
		/// </summary>
		/// <param name="type">The type holding the property.</param>
		/// <param name="propertyName">The name of the property.</param>
		/// <param name="requiresFullUiAccess">Indicates if the property requires full UI to be accessible.</param>
		/// <param name="throwOnMissingBrowsableAttribute">Specifies if an InvalidOperationException should be thrown if the linked BrowsableAttribute is missing.</param>
		/// <param name="licensedFeatures">LicensedFeatures</param>
		public static void AdjustBrowsableAttributesInType(Type type, String propertyName, Boolean requiresFullUiAccess, Boolean throwOnMissingBrowsableAttribute, params LicensedFeature[] licensedFeatures)
		{
			// The name lookup is case-sensitive because ignoreCase is false.
			PropertyDescriptor property = TypeDescriptor.GetProperties(type).Find(propertyName, false);
			if (property == null)
			{
				throw new ArgumentException("The property of the specified name does not exist!", nameof(propertyName));
			}
			if (throwOnMissingBrowsableAttribute && !property.Attributes.Contains(BrowsableAttribute.No))
			{
				throw new InvalidOperationException("Browsable(false) is missing on the specified property!");
			}
			// The same rule applies as in the other overload: the cached attribute instance is
			// changed in place.
			var browsableAttribute = (BrowsableAttribute)property.Attributes[typeof(BrowsableAttribute)];
			BrowsableField.SetValue(browsableAttribute, GetBrowsable(requiresFullUiAccess, licensedFeatures));
		}
	}
}
