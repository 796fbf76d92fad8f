/*
 * Defines the unit lists offered for test settings and the serializable testing-procedure preset
 * with its specimen, general, preload, cycle and channel-supervision parts. Data-contract
 * deserialization does not run constructors, so classes with defaults restore missing members in
 * an OnDeserialized method, and their constructors call the same method to share those defaults.
 * Specimen shapes derive from SpecimenBase, whose KnownType attributes let a Specimen property
 * hold any of the four shapes when serialized. Each shape computes its cross-section area from its
 * own dimensions.
 */
using System.Linq;
using EvraRen.Domain.Testers.Properties;
using UnitsNet;
using UnitsNet.Units;

namespace EvraRen.Domain.Testers
{
	/// <summary>
	/// Abbreviation strings from UnitsNet; the first entry of each array is the default unit chosen
	/// in TestingMachinePreloadParams.
	/// </summary>
	public static class TestControlUnits
	{
		public static readonly string[] SpeedUnits = new[]
		{
			Speed.GetAbbreviation(SpeedUnit.MillimeterPerSecond),
			Speed.GetAbbreviation(SpeedUnit.MillimeterPerMinute),
		};
		/// <summary>
		/// Mixes force and pressure abbreviations, so a stored load unit may name either kind.
		/// </summary>
		public static readonly string[] ForceUnits = new[]
		{
			Force.GetAbbreviation(ForceUnit.Newton),
			Force.GetAbbreviation(ForceUnit.Kilonewton),
			Pressure.GetAbbreviation(PressureUnit.Megapascal),
			Pressure.GetAbbreviation(PressureUnit.Gigapascal),
		};
		public static readonly string[] LengthUnits = new[]
		{
			Length.GetAbbreviation(LengthUnit.Millimeter),
			Length.GetAbbreviation(LengthUnit.Meter),
		};
	}

	[System.Runtime.Serialization.DataContract]
	public class TestingProcedure : Utilities.MemberwiseEqualityAndClonableObject, Utilities.IPreset
	{
		public TestingProcedure()
		{
			Name = DefaultName;
			// Fills every part with a fresh default object, since none is set yet.
			OnValuesDeserialized(default);
		}

		[System.Runtime.Serialization.DataMember]
		public TestingMachineSpecimenParameters SpecimenParameters { get; set; }

		[System.Runtime.Serialization.DataMember]
		public TestingMachineGeneralParams GeneralParameters { get; set; }

		[System.Runtime.Serialization.DataMember]
		public TestingMachinePreloadParams PreloadParameters { get; set; }

		[System.Runtime.Serialization.DataMember]
		public TestingMachineCycleParams CycleParameters { get; set; }

		[System.ComponentModel.Browsable(false)]
		[System.Runtime.Serialization.DataMember]
		public TestingMachineChannelSupervision ChannelSupervision { get; set; }

		public void AssignFrom(Utilities.IPreset preset)
		{
			// A null preset also fails this pattern and throws.
			if (!(preset is TestingProcedure other))
			{
				throw new System.ArgumentException("Only TestingProcedure can be assigned!");
			}

			Name = other.Name;
			// Each part is assigned the result of Clone rather than the other procedure's own part
			// object.
			SpecimenParameters = (TestingMachineSpecimenParameters)other.SpecimenParameters.Clone();
			GeneralParameters = (TestingMachineGeneralParams)other.GeneralParameters.Clone();
			PreloadParameters = (TestingMachinePreloadParams)other.PreloadParameters.Clone();
			CycleParameters = (TestingMachineCycleParams)other.CycleParameters.Clone();
			ChannelSupervision = (TestingMachineChannelSupervision)other.ChannelSupervision.Clone();
		}

		[System.ComponentModel.Browsable(false)]
		[System.Runtime.Serialization.DataMember]
		public string Name { get; set; }

		/// <summary>
		/// Creates a default object for each part that came back null, as when stored data lacks
		/// that member.
		/// </summary>
		[System.Runtime.Serialization.OnDeserialized]
		private void OnValuesDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			if (SpecimenParameters == null)
			{
				SpecimenParameters = new TestingMachineSpecimenParameters();
			}
			if (GeneralParameters == null)
			{
				GeneralParameters = new TestingMachineGeneralParams();
			}
			if (PreloadParameters == null)
			{
				PreloadParameters = new TestingMachinePreloadParams();
			}
			if (CycleParameters == null)
			{
				CycleParameters = new TestingMachineCycleParams();
			}
			if (ChannelSupervision == null)
			{
				ChannelSupervision = new TestingMachineChannelSupervision();
			}
		}

		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// Mutable static, so a change affects only procedures constructed afterwards.
		/// </summary>
		public static string DefaultName = "Default";
	}
	
	/// <summary>
	/// The KnownType entries let the serializer write and read the concrete shape behind a
	/// SpecimenBase reference.
	/// </summary>
	[System.Runtime.Serialization.DataContract]
	[System.Runtime.Serialization.KnownType(typeof(CustomSpecimen))]
	[System.Runtime.Serialization.KnownType(typeof(RectangularSpecimen))]
	[System.Runtime.Serialization.KnownType(typeof(CircularSpecimen))]
	[System.Runtime.Serialization.KnownType(typeof(TubeSpecimen))]
	public abstract class SpecimenBase : Utilities.MemberwiseEqualityAndClonableObject
	{
		const double DefaultL0 = 10;
		
		[System.ComponentModel.Browsable(false)]
		[System.Runtime.Serialization.DataMember(Name = "L0mm")]
		public double L0Mm { get; set; }
		
		[System.ComponentModel.ReadOnly(true), LocalizedDisplayName("crossSectionArea")]
		public abstract double CrossSectionArea { get; }

		protected SpecimenBase()
		{
			// Runs before the derived constructor, so L0Mm starts at 10 for every shape.
			OnDeserialized(default);
		}

		[System.Runtime.Serialization.OnDeserialized]
		public void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			// double.Epsilon is the smallest positive double, so only a length of exactly zero, as
			// when the member is absent, is replaced by 10.
			if (System.Math.Abs(L0Mm) < double.Epsilon)
			{
				L0Mm = DefaultL0;
			}
		}
	}

	public class CustomSpecimen : SpecimenBase
	{
		public CustomSpecimen()
		{
			CustomCrossSectionArea = 1;
		}

		[System.Runtime.Serialization.DataMember]
		[LocalizedDisplayName("crossSectionArea")]
		public double CustomCrossSectionArea { get; set; }

		/// <summary>
		/// Hidden from property grids, because CustomCrossSectionArea shows the same value in
		/// editable form.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public override double CrossSectionArea
		{
			get { return CustomCrossSectionArea; }
		}
	}

	[System.Runtime.Serialization.DataContract]
	public class RectangularSpecimen : SpecimenBase
	{
		public RectangularSpecimen()
		{
			A = 1;
			B = 1;
		}

		[System.Runtime.Serialization.DataMember]
		[LocalizedDisplayName("specimenWidth")]
		public double A { get; set; }

		[System.Runtime.Serialization.DataMember]
		[LocalizedDisplayName("specimenThickness")]
		public double B { get; set; }

		public override double CrossSectionArea
		{
			// The default 1 by 1 gives an area of 1.
			get { return A * B; }
		}
	}

	[System.Runtime.Serialization.DataContract]
	public class CircularSpecimen : SpecimenBase
	{
		public CircularSpecimen()
		{
			Diameter = 1;
		}

		[System.Runtime.Serialization.DataMember]
		[LocalizedDisplayName("specimenDiameter")]
		public double Diameter { get; set; }

		public override double CrossSectionArea
		{
			// A diameter of 1 gives radius 0.5 and an area of about 0.785.
			get
			{
				var radius = Diameter / 2.0d;
				return System.Math.PI * radius * radius;
			}
		}
	}

	[System.Runtime.Serialization.DataContract]
	public class TubeSpecimen : SpecimenBase
	{
		public TubeSpecimen()
		{
			InnerDiameter = 1;
			OuterDiameter = 2;
		}

		[System.Runtime.Serialization.DataMember]
		[LocalizedDisplayName("specimenInnerDiameter")]
		public double InnerDiameter { get; set; }

		[System.Runtime.Serialization.DataMember]
		[LocalizedDisplayName("specimenOuterDiameter")]
		public double OuterDiameter { get; set; }

		public override double CrossSectionArea
		{
			get
			{
				var innerRadius = InnerDiameter / 2.0d;
				var outerRadius = OuterDiameter / 2.0d;

				// Ring area is the outer disc minus the inner hole; the defaults 2 and 1 give π ×
				// (1 − 0.25) ≈ 2.356.
				return (System.Math.PI * outerRadius * outerRadius) - (System.Math.PI * innerRadius * innerRadius);
			}
		}
	}

	public class TestingMachineSpecimenParameters : Utilities.MemberwiseEqualityAndClonableObject
	{
		/// <summary>
		/// A new parameter set starts with a 1 by 1 rectangular specimen.
		/// </summary>
		public TestingMachineSpecimenParameters()
		{
			Specimen = new RectangularSpecimen();
		}

		[System.Runtime.Serialization.DataMember]
		public SpecimenBase Specimen { get; set; }

		[System.Runtime.Serialization.DataMember]
		public bool ComputeTestingMachineStress { get; set; }

		[System.Runtime.Serialization.DataMember]
		public bool ComputeTestingMachineStrain { get; set; }

		[System.Runtime.Serialization.OnDeserialized]
		private void OnValuesDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			// Restores the rectangular default when Specimen is missing from stored data.
			if (Specimen == null)
			{
				Specimen = new RectangularSpecimen();
			}
		}
	}

	[System.Runtime.Serialization.DataContract]
	public class TestingMachineGeneralParams : Utilities.MemberwiseEqualityAndClonableObject
	{
		public TestingMachineGeneralParams()
		{
			MoveDirection = MoveDirection.Up;
			// Default speed is 1 mm/min, stored in mm/s.
			TestMovementSpeedMmPerSec = Utilities.UnitConverter.MmPerMinToMmPerSec(1);
			ReturnToOriginAfterTest = false;
		}

		[System.Runtime.Serialization.DataMember]
		public MoveDirection MoveDirection { get; set; }

		/// <summary>
		/// Serialized under the name "TestMovementSpeed", so stored data keeps that key while the
		/// property name carries the unit.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name = "TestMovementSpeed")]
		public double TestMovementSpeedMmPerSec { get; set; }

		[System.Runtime.Serialization.DataMember]
		public bool ReturnToOriginAfterTest { get; set; }
	}

	[System.Runtime.Serialization.DataContract]
	public class TestingMachinePreloadParams : Utilities.MemberwiseEqualityAndClonableObject
	{
		public TestingMachinePreloadParams()
		{
			Speed = 2;
			LimitMode = PreloadLimitMode.NotActive;
			LimitPosition = 0;
			DestinationLoad = 1;

			// Sets the three unit strings, which the assignments above leave empty.
			OnValuesDeserialized(default);
		}
		
		/// <summary>
		/// Each nameof name equals its property name, so renaming a property also changes its
		/// stored key.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name = nameof(PreloadBeforeTest))]
		public bool PreloadBeforeTest { get; set; }

		[System.Runtime.Serialization.DataMember(Name = nameof(Speed))]
		public double Speed { get; set; }

		[System.Runtime.Serialization.DataMember(Name = nameof(SpeedUnit))]
		public string SpeedUnit { get; set; }

		[System.Runtime.Serialization.DataMember(Name = nameof(LimitMode))]
		public PreloadLimitMode LimitMode { get; set; }

		[System.Runtime.Serialization.DataMember(Name = nameof(LimitPosition))]
		public double LimitPosition { get; set; }
		
		[System.Runtime.Serialization.DataMember(Name = nameof(LimitPositionUnit))]
		public string LimitPositionUnit { get; set; }

		[System.Runtime.Serialization.DataMember(Name = nameof(DestinationLoad))]
		public double DestinationLoad { get; set; }
		
		[System.Runtime.Serialization.DataMember(Name = nameof(LoadUnit))]
		public string LoadUnit { get; set; }

		[System.Runtime.Serialization.OnDeserialized]
		private void OnValuesDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			// An empty or missing unit string falls back to the first list entry: millimetres per
			// second, newtons or millimetres.
			if (string.IsNullOrEmpty(SpeedUnit))
			{
				SpeedUnit = TestControlUnits.SpeedUnits.First();
			}

			if (string.IsNullOrEmpty(LimitPositionUnit))
			{
				LimitPositionUnit = TestControlUnits.LengthUnits.First();
			}

			if (string.IsNullOrEmpty(LoadUnit))
			{
				LoadUnit = TestControlUnits.ForceUnits.First();
			}
		}
	}
}
