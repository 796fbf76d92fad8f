/*
 * Controls a four-channel amplifier over the packet protocol of SobriInputOutputLib. Configuration
 * methods pack channel settings, DAC excitation voltages, tare and start parameters into command
 * payloads; multi-byte numbers go out as byte-reversed BitConverter output. Two packet actions are
 * added to the base ones: the configuration acknowledge with four per-channel error flags, and
 * value packets carrying any number of four-byte channel samples. Each sample is turned into a
 * voltage and raised through ValueReceived, while errors from both acknowledge kinds go through
 * the shared ErrorReceived event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InputOutputHelper;
using UnitsNet;

// ReSharper disable InconsistentNaming

namespace EvraRen.Domain.Testers
{
	/// <summary>
	/// Holds the four per-channel settings and the two DAC excitation voltages in millivolts, 1800
	/// by default.
	/// </summary>
	public class TensoampChannelConfigs : Utilities.MemberwiseEqualityAndClonableObject
	{
		public TensoampChannelConfigs()
		{
			Channel1 = new TensoampChannelConfig();
			Channel2 = new TensoampChannelConfig();
			Channel3 = new TensoampChannelConfig();
			Channel4 = new TensoampChannelConfig();
			Dac1mV = 1800;
			Dac2mV = 1800;
		}

		public TensoampChannelConfig Channel1 { get; set; }

		public TensoampChannelConfig Channel2 { get; set; }

		public TensoampChannelConfig Channel3 { get; set; }

		public TensoampChannelConfig Channel4 { get; set; }

		public ushort Dac1mV { get; set; }

		public ushort Dac2mV { get; set; }

		public IReadOnlyList<TensoampChannelConfig> GetAllConfigs()
		{
			// Builds a new array on each call, in channel order, holding the same config objects
			// as the properties, so edits made through it change this instance.
			return new[] { Channel1, Channel2, Channel3, Channel4 };
		}
	}

	/// <summary>
	/// Defaults give a full bridge with an input sensitivity of 1000000 nV and a gauge factor of 1.
	/// </summary>
	public class TensoampChannelConfig : Utilities.MemberwiseEqualityAndClonableObject
	{
		public TensoampChannelConfig()
		{
			GaugeType = GaugeType.StrainGaugeMicroStrain;
			GaugeFactor = 1;
			InputSensitivityNv = 1000000;
			EquivalentRange = 4000;
			BridgeConfiguration = BridgeConfiguration.FullBridge;
			ExcitationSource = ExcitationSource.Precise3V;
		}

		public GaugeType GaugeType { get; set; }

		public double GaugeFactor { get; set; }

		public double EquivalentRange { get; set; }

		/// <summary>
		/// Nanovolts
		/// </summary>
		public int InputSensitivityNv { get; set; }

		public BridgeConfiguration BridgeConfiguration { get; set; }

		public ExcitationSource ExcitationSource { get; set; }
	}

	public class TensoampValueReceivedEventArgs : EventArgs
	{
		public readonly byte Channel;

		public readonly double Voltage;

		public TensoampValueReceivedEventArgs(byte channel, double voltage)
		{
			Channel = channel;
			Voltage = voltage;
		}
	}

	public class TensoampControl : SobriInputOutputLib
	{
		private const byte ConfigurationPacketId = 0x66;

		private const byte ValueReceivedPacketId = 0x52; // 'R'
		private const byte AckConfigPacketId = 0x4f; // 'O'

		private const byte RawFormat = 0x52;

		private const byte DacExcitationPacketId = 0x65;
		private const byte TarePacketId = 0x7a;

		/// <summary>
		/// Payload byte counts without the id: four two-byte channel flags, and a channel byte plus
		/// three value bytes per sample.
		/// </summary>
		private const int SizeOfAckConfigPacket = 8;
		private const int SizeOfSingleValuePacket = 4;

		public const int ChannelCount = 4;

		public event EventHandler<TensoampValueReceivedEventArgs> ValueReceived;

		/// <summary>
		/// Keys are single-bit masks matched by EnumerateErrorsFromFlag; the 0x0000 entry can never
		/// match.
		/// </summary>
		private static readonly Dictionary<int, string> ErrorCodesDictionary = new Dictionary<int, string>
		{
			{ 0x0000, Properties.TesterTypes.ok },
			{ 0x0001, Properties.TesterTypes.tensoampMaxExcVoltageExceeded },
			{ 0x0002, Properties.TesterTypes.tensoampMinExcVoltageExceeded },
			{ 0x0004, Properties.TesterTypes.tensoampIncorrectChannel },
			{ 0x0008, Properties.TesterTypes.tensoampIncorrectInput },
			{ 0x0010, Properties.TesterTypes.tensoampIncorrectExcSource },
			{ 0x0020, Properties.TesterTypes.tensoampIncorrectBridgeConfig },
			{ 0x0040, Properties.TesterTypes.tensoampSaturationWarning },
			{ 0x0080, Properties.TesterTypes.tensoampGainLow },
			{ 0x0100, Properties.TesterTypes.tensoampGainHigh },
			{ 0x0200, Properties.TesterTypes.tensoampVoltageOutOfRange },
			{ 0x0400, Properties.TesterTypes.tensoampOffsetOutOfRange },
			{ 0x0800, Properties.TesterTypes.tensoampOffsetDoesNotConverge },
			{ 0x1000, Properties.TesterTypes.tensoampPeriodTooLow },
			{ 0x2000, Properties.TesterTypes.tensoampUnknownMeasurementFormat },
			{ 0x4000, Properties.TesterTypes.tensoampPGAAmplifierAlarm },
			{ 0x8000, Properties.TesterTypes.unknownWarning },
		};

		protected override string DeviceIdString { get; } = "Tensoamp";
		
		public TensoampControl()
		{
			// Appended after the base actions, so these ids are found only if no base action
			// shares them.
			PacketActions.Add(new PacketAction(AckConfigPacketId, SizeOfAckConfigPacket, OnAcknowledgeConfigurationReceived));
			PacketActions.Add(new PacketActionVariableCount(ValueReceivedPacketId, SizeOfSingleValuePacket, OnValueReceived));
		}

		public void ConfigureChannelToAi(byte channelIndex)
		{
			if (!IsDeviceOpen)
			{
				throw new InvalidOperationException("Configure channel to analog input failed. Device is not open.");
			}

			// Payload is eight bytes: channel, input type, then six zero bytes in the positions a
			// bridge configuration fills with its settings.
			var data = new List<byte>
			{
				Convert.ToByte(channelIndex),
				(byte)TensoampInputType.AnalogInput 
			};
			data.AddRange(new byte[6]);

			SendCommand(ConfigurationPacketId, data.ToArray());
		}

		public void ConfigureChannelToBridge(byte channelIndex, TensoampChannelConfig setup)
		{
			if (!IsDeviceOpen)
			{
				throw new InvalidOperationException("Configure channel to bridge input failed. Device is not open.");
			}

			var data = new List<byte>
			{
				Convert.ToByte(channelIndex),
				(byte)TensoampInputType.BridgeAmplifier,
				(byte)setup.ExcitationSource,
				(byte)setup.BridgeConfiguration,
			};
			// Four sensitivity bytes in reversed BitConverter order. On a little-endian host that
			// is most significant first, so 1000000 (0x000F4240) goes out as 0x00, 0x0F, 0x42,
			// 0x40.
			data.AddRange(BitConverter.GetBytes(setup.InputSensitivityNv).Reverse());
			
			SendCommand(ConfigurationPacketId, data.ToArray());
		}

		public static readonly RangeInfo InputRange = new RangeInfo("+/- 10 V", -10, 10);

		private const int InputRawRangeMin = -0x800000;
		private const int InputRawRangeMax = +0x800000;

		private const ushort DacExcitationVoltageMvMax = 5500;
		private const ushort DacExcitationVoltageMvMin = 0;
		
		public void SetDacExcitationVoltage(ushort dac1, ushort dac2)
		{
			if (!IsDeviceOpen)
			{
				throw new InvalidOperationException("Set DAC excitation voltage failed. Device is not open.");
			}

			// Clamps each voltage to 0..5500 mV, so 6000 becomes 5500. Each value then goes out as
			// two reversed bytes; on a little-endian host 1800 (0x0708) is sent as 0x07, 0x08.
			dac1 = Math.Min(DacExcitationVoltageMvMax, Math.Max(DacExcitationVoltageMvMin, dac1));
			dac2 = Math.Min(DacExcitationVoltageMvMax, Math.Max(DacExcitationVoltageMvMin, dac2));

			var data = new List<byte>();
			data.AddRange(BitConverter.GetBytes(dac1).Reverse());
			data.AddRange(BitConverter.GetBytes(dac2).Reverse());

			SendCommand(DacExcitationPacketId, data.ToArray());
		}

		public void Calibrate()
		{
			if (!IsDeviceOpen)
			{
				throw new InvalidOperationException("Calibration failed. Device is not open.");
			}

			// Passing null as the params array sends a calibration packet with no arguments, only
			// the id and 0x0a.
			Calibrate(null);
		}
		
		public void TareChannel(byte channelIndex)
		{
			// No open check here; SendCommand drops the packet when the device is closed.
			SendCommand(TarePacketId, new byte[] { channelIndex });
		}

		public void Start(int samplingRateHz, byte selectedChannels)
		{
			// Period in microseconds, truncated: 1000 Hz gives 1000 and 3 Hz gives 333333.
			var samplingPeriodUs = (uint)(1e6 / samplingRateHz);

			var ch = selectedChannels;

			var data = new List<byte>
			{
				ch,
			};
			// Payload is six bytes: the selectedChannels byte, the four period bytes reversed,
			// then the raw-format byte.
			data.AddRange(BitConverter.GetBytes(samplingPeriodUs).Reverse());
			data.Add(RawFormat);

			StartMeasurement(data.ToArray());
		}

		public void Stop()
		{
			StopMeasurement();
		}

		protected override Dictionary<int, string> GetErrorCodesDictionary()
		{
			return ErrorCodesDictionary;
		}

		/// <summary>
		/// Skips the id byte and splits the rest into four-byte samples at offsets 1, 5, 9 and so
		/// on; the variable-count action only dispatches whole samples.
		/// </summary>
		private void OnValueReceived(byte[] message)
		{
			// single packet struct: [P-ID 0x52 | CH | Value H | Value M | Value L] 

			for (var i = 1; i < message.Length; i += SizeOfSingleValuePacket)
			{
				ReadSingleValues(message.Skip(i).Take(SizeOfSingleValuePacket).ToArray());
			}
		}

		private void ReadSingleValues(byte[] packet)
		{
			var ch = packet[0];
			// Rebuilds the 24-bit value from its high, middle and low bytes as an unsigned number
			// from 0 to 0xFFFFFF.
			var valueRaw = BitConverter.ToInt32(new byte[] { packet[3], packet[2], packet[1], 0x00 }, 0);
			// The XOR and offset sign-extend it as 24-bit two's complement: 0x000001 stays 1,
			// 0xFFFFFF becomes -1 and 0x800000 becomes -8388608.
			valueRaw = (valueRaw ^ InputRawRangeMax) + InputRawRangeMin;

			var voltage = ConvertToVoltage(valueRaw);

			ValueReceived?.Invoke(this, new TensoampValueReceivedEventArgs(ch, voltage));
		}

		private double ConvertToVoltage(int valueRaw)
		{
			var fs = 16777216d;
			// Shifts the signed value into 0..16777216 and scales it over InputRange. A raw value
			// of -8388608 gives RangeLowVolts, and 0 gives RangeLowVolts plus half of RangeVolts.
			return ((double)(valueRaw - InputRawRangeMin)) / fs * InputRange.RangeVolts + InputRange.RangeLowVolts;
		}

		private void OnAcknowledgeConfigurationReceived(byte[] message)
		{
			// ack response packet: [P-ID 0x4f, ((Error code H, Error code L) x4), EOP]

			var errors = new List<string>();
			// Reads the flag pairs at offsets 1, 3, 5 and 7; i / 2 + 1 maps these to channels 1 to
			// 4.
			for (var i = 1; i < message.Length; i += 2)
			{
				var flagBytes = message.Skip(i).Take(2).ToArray();
				var flag = (short)((flagBytes[0] <<8) + flagBytes[1]);

				if (flag != 0)
				{
					// Each line is prefixed with its channel, so the errors of all channels can go
					// out together in one event.
					foreach (var error in EnumerateErrorsFromFlag(message[0], flag))
					{
						errors.Add($"CH[{i / 2 + 1}] {error}");
					}
				}
			}

			// Raised only when at least one channel reported a nonzero flag.
			if (errors.Count != 0)
			{
				OnErrorReceived(new MsgReceivedEventArgs<IReadOnlyList<string>>(errors));
			}
		}
	}
}
