/*
 * Frames a byte stream from a serial point-to-point connection into packets, and sends commands to
 * the device. Each command is the packet id, optional argument bytes and the end-of-packet byte
 * 0x0a. Incoming bytes gather in one shared buffer until 0x0a arrives. The first buffered byte
 * then selects a PacketAction, whose length rule decides whether the buffer is a whole packet for
 * its callback or whether that 0x0a was a data byte. OpenDevice must succeed before commands go
 * out: it opens the port, sends a device-id request and waits for the reply before accepting the
 * device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using InputOutputHelper;

// ReSharper disable InconsistentNaming

namespace EvraRen.Domain.Testers
{
	/// <summary>
	/// Pairs a packet id with an expected payload length and the callback that receives the packet,
	/// with the id byte first and without the end-of-packet byte. A negative length accepts a
	/// payload of any length.
	/// </summary>
	public class PacketAction
	{
		public PacketAction(byte id, int length, Action<byte[]> action)
		{
			Id = id;
			Length = length;
			ProcessPacketDataAction = action;
		}

		public byte Id { get; }

		protected int Length { get; }

		public Action<byte[]> ProcessPacketDataAction { get; }

		/// <summary>
		/// The buffer matches when its first byte is the id and, for a fixed length, the bytes
		/// after the id number exactly Length. For example, the acknowledge action with Length 3
		/// matches the four bytes [0x43, x, H, L].
		/// </summary>
		public virtual bool IsInArray(IReadOnlyList<byte> arr)
		{
			if (arr is null || arr.Count == 0)
			{
				return false;
			}

			if (arr[0] != Id)
			{
				return false;
			}

			if (Length < 0)
			{
				return true;
			}

			return (arr.Count - 1) == Length;
		}

		/// <summary>
		/// True when the array is longer than a fixed-length packet, so it can never match.
		/// </summary>
		public virtual bool IsOverrun(IReadOnlyList<byte> arr) => Length >= 0 && arr.Count - 1 > Length;
	}

	/// <summary>
	/// Accepts payloads made of any whole number of Length-byte records, so several values can
	/// arrive in one packet.
	/// </summary>
	public class PacketActionVariableCount : PacketAction
	{
		public PacketActionVariableCount(byte id, int length, Action<byte[]> action)
			: base(id, length, action)
		{
		}

		public override bool IsInArray(IReadOnlyList<byte> arr)
		{
			if (arr is null || arr.Count == 0)
			{
				return false;
			}

			if (arr[0] != Id)
			{
				return false;
			}

			// An id byte with no payload gives 0 % Length and matches as an empty packet; Length
			// must be nonzero or this divides by zero.
			return (arr.Count - 1) % Length == 0;
		}

		/// <summary>
		/// Never overrun, so a 0x0a that does not complete a multiple of Length is always kept as
		/// data.
		/// </summary>
		public override bool IsOverrun(IReadOnlyList<byte> arr) => false;
	}

	/// <summary>
	/// Sobri IO library
	/// </summary>
	public abstract class SobriInputOutputLib : IDisposable
	{
		private const byte EndOfPacket = 0x0a;
		private const byte StartPacketId = 0x6d;
		private const byte StopPacketId = 0x78;
		private const byte CalibrationPacketId = 0x63;

		private const byte AcknowledgePacketId = 0x43;

		private const byte DeviceIdRequestPacketId = 0x69;
		private const byte DeviceIdResponsePackteId = 0x49;

		/// <summary>
		/// Searched in list order with Find, so for a duplicated id only the first action is used.
		/// </summary>
		protected readonly List<PacketAction> PacketActions;

		private const int ConnectionTimeoutMs = 1000;
		private IBinaryPointToPointConnection _ioWrapper;
		protected abstract string DeviceIdString { get; }

		public event EventHandler<MsgReceivedEventArgs<IReadOnlyList<string>>> ErrorReceived;
		protected abstract Dictionary<int, string> GetErrorCodesDictionary();

		private readonly List<byte> _buffer = new List<byte>();
		/// <summary>
		/// Completed at most once per instance; TrySetResult keeps the first reply, and later
		/// replies change nothing.
		/// </summary>
		private readonly TaskCompletionSource<string> _deviceIdResponseTask = new TaskCompletionSource<string>();

		protected SobriInputOutputLib()
		{
			// Base entries: the acknowledge packet with three payload bytes, and the device-id
			// response of any length.
			PacketActions = new List<PacketAction>()
			{
				new PacketAction(AcknowledgePacketId, 3, OnAckReceived),
				new PacketAction(DeviceIdResponsePackteId, -1, OnDeviceIdResponse),
			};
		}

		public bool IsDeviceOpen => _ioWrapper != null && _ioWrapper.IsOpen;

		public void Dispose()
		{
			ReleaseDeviceIfAny();
		}

		/// <summary>
		/// Opens device on specific com port 
		/// </summary>
		/// <param name="connectionParams"></param>
		/// <exception cref="NotSupportedException">Tested device not supported</exception>
		public void OpenDevice(ComDataParameters connectionParams)
		{
			ReleaseDeviceIfAny();

			_ioWrapper = new ComPortBinaryWrapper();
			_ioWrapper.Open(connectionParams);
			_ioWrapper.ByteReceived += IoWrapper_MessageReceived;

			// When the id check fails, the connection is released before the exception, so
			// IsDeviceOpen is false afterwards.
			if (!IsSupportedDevice())
			{
				ReleaseDeviceIfAny();
				throw new NotSupportedException("Connected to not supported device.");
			}
		}

		/// <summary>
		/// Determines whether is connected device supported
		/// </summary>
		/// <returns></returns>
		private bool IsSupportedDevice()
		{
			var isSupported = false;

			SendCommand(DeviceIdRequestPacketId, null);

			// Blocks the caller for up to ConnectionTimeoutMs while OnDeviceIdResponse runs from
			// the byte handler; on timeout the device counts as unsupported.
			if (_deviceIdResponseTask.Task.Wait(ConnectionTimeoutMs))
			{
				// Case-insensitive substring test, so any reply text that contains DeviceIdString
				// is accepted.
				isSupported = _deviceIdResponseTask.Task.Result.ToLower().Contains(DeviceIdString.ToLower());
			}

			return isSupported;
		}

		protected void StartMeasurement(params byte[] startArgs)
		{
			if (!IsDeviceOpen)
			{
				throw new InvalidOperationException("Start measurement failed. Device is not opened.");
			}

			SendCommand(StartPacketId, startArgs);
		}

		protected void StopMeasurement(params byte[] stopArgs)
		{
			if (!IsDeviceOpen)
			{
				throw new InvalidOperationException("Stop measurement failed. Device is not opened.");
			}

			SendCommand(StopPacketId, stopArgs);
		}

		protected void Calibrate(params byte[] calibArgs)
		{
			if (!IsDeviceOpen)
			{
				throw new InvalidOperationException("Calibration failed. Device is not opened.");
			}

			SendCommand(CalibrationPacketId, calibArgs);
		}

		protected void SendCommand(byte packetId, byte[] cmdArgs)
		{
			// Silently drops the command when no device is open, unlike the measurement wrappers,
			// which throw.
			if (!IsDeviceOpen)
			{
				return;
			}

			var data = new List<byte> { packetId };
			if (cmdArgs != null)
			{
				data.AddRange(cmdArgs);
			}

			data.Add(EndOfPacket);

			_ioWrapper.SendMessage(data.ToArray(), data.Count);
		}

		/// <summary>
		/// Enumerates error strings from flag
		/// </summary>
		/// <param name="packetId">Packet id to which the flag belongs</param>
		/// <param name="flag"></param>
		/// <returns></returns>
		protected IReadOnlyList<string> EnumerateErrorsFromFlag(byte packetId, short flag)
		{
			IReadOnlyList<string> Process(short f)
			{
				var errors = new List<string>();
				foreach (var error in GetErrorCodesDictionary())
				{
					// Each key is a bit mask, and key 0 never matches. A flag of 0x0005 matches
					// keys 0x0001 and 0x0004. A negative flag still matches 0x8000, because
					// widening the short keeps bit 15 set.
					if ((error.Key & f) > 0)
					{
						errors.Add($"PacketID [0x{packetId:X2}] - 0x{error.Key:X4} - {error.Value}");
					}
				}

				return errors;
			}

			return Process(flag);
		}

		// helper methods

		private void OnAckReceived(byte[] acknowledge)
		{
			// Ack response packet struct: 
			// [P-ID 0x43, Packet-ID 0x69 char, Error code H, Error code L, EOP]

			var flag = (short)((acknowledge[2] << 8) + acknowledge[3]);

			// The flag is big-endian from bytes 2 and 3, so 0x00, 0x05 gives 5; byte 1 names the
			// acknowledged packet. A zero flag raises nothing.
			if (flag != 0)
			{
				var errors = EnumerateErrorsFromFlag(acknowledge[1], flag);
				OnErrorReceived(new MsgReceivedEventArgs<IReadOnlyList<string>>(errors));
			}
		}

		private void OnDeviceIdResponse(byte[] deviceIdResponse)
		{
			var deviceId = Encoding.UTF8.GetString(deviceIdResponse.Skip(1).ToArray());

			_deviceIdResponseTask.TrySetResult(deviceId);
		}

		protected void OnErrorReceived(MsgReceivedEventArgs<IReadOnlyList<string>> args)
		{
			ErrorReceived?.Invoke(this, args);
		}

		/// <summary>
		/// Looks for an earlier 0x0a in the buffer and tries the bytes after it as a packet of
		/// their own; the loop bound leaves at least one byte in that tail. On a match the whole
		/// buffer is cleared, including the bytes before that 0x0a.
		/// </summary>
		private bool TryProcessTrailingPacket()
		{
			// A packet that follows an end-of-packet byte kept as data is framed on its own, so
			// the buffer can resynchronise after a malformed packet.
			for (var i = 1; i < _buffer.Count - 1; i++)
			{
				if (_buffer[i] != EndOfPacket)
				{
					continue;
				}

				var tail = _buffer.Skip(i + 1).ToList();
				var tailActioner = PacketActions.Find(packet => packet.Id == tail[0]);

				if (tailActioner != null && tailActioner.IsInArray(tail))
				{
					tailActioner.ProcessPacketDataAction(tail.ToArray());
					_buffer.Clear();
					return true;
				}
			}

			return false;
		}

		private void ReleaseDeviceIfAny()
		{
			if (_ioWrapper != null)
			{
				_ioWrapper.Dispose();
				_ioWrapper = null;
			}
		}

		// event handlers

		private void IoWrapper_MessageReceived(object sender, MsgReceivedEventArgs<byte> e)
		{
			// A 0x0a triggers judging the buffer as a possible packet; any other byte is only
			// appended.
			if (e.Message == EndOfPacket)
			{
				if (_buffer.Count == 0)
				{
					// ignore consecutive eop packets
					return;
				}

				var actioner = PacketActions.Find(packet => packet.Id == _buffer[0]);

				// An unknown first byte discards everything gathered so far.
				if (actioner == null)
				{
					// packet not found
					_buffer.Clear();
					return;
				}

				// A whole packet is dispatched and cleared. Otherwise the 0x0a is kept as data
				// while the packet can still grow. A trailing packet is tried only once a
				// fixed-length packet has overrun, and if that also fails the 0x0a is still
				// appended. Example: ack bytes [0x43, 0x66, 0x00] hold two payload bytes, so the
				// 0x0a becomes the low error byte and the next 0x0a completes the packet.
				if (actioner.IsInArray(_buffer))
				{
					actioner.ProcessPacketDataAction(_buffer.ToArray());
					_buffer.Clear();
				}
				else if (!actioner.IsOverrun(_buffer) || !TryProcessTrailingPacket())
				{
					_buffer.Add(e.Message);
				}
			}
			else
			{
				_buffer.Add(e.Message);
			}
		}
	}
}
