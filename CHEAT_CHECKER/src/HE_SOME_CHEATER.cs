using System;
using System.Collections.Generic;
using System.IO;
public class StreamDecoder
{
	private ProbabilityTables tables;
	private D6A09BBC config;
	private Cipher header;
	private cf options;
	public static readonly StreamDecoder Default;
	public Cipher Header
	{
		get
		{
			return (Cipher)(new NumericValues().Execute(new object[] { this } , 104474));
		}
		private set
		{
			new NumericValues().Execute(new object[] { this , value } , 90697);
		}
	}
	public static bool TryReadText(ref string text)
	{
		object[] args = new object[]{ text };
		try
		{
			return (bool)(new NumericValues().Execute(args , 89754));
		}
		finally
		{
			// This runs in finally, so the ref argument gets back args[0] even when Execute
			// throws.
			text = (string)(args[0]);
		}
	}
	public StreamDecoder()
	{
		new NumericValues().Execute(new object[] { this } , 113157);
	}
	public cf Options
	{
		get
		{
			return (cf)(new NumericValues().Execute(new object[] { this } , 100358));
		}
		private set
		{
			new NumericValues().Execute(new object[] { this , value } , 97504);
		}
	}
	private static void Prepare()
	{
		new NumericValues().Execute(null , 78558);
	}
	public ProbabilityTables Tables
	{
		get
		{
			return (ProbabilityTables)(new NumericValues().Execute(new object[] { this } , 93202));
		}
		private set
		{
			new NumericValues().Execute(new object[] { this , value } , 88127);
		}
	}
	public static string UintToText(uint value)
	{
		return (string)(new NumericValues().Execute(new object[] { value } , 107184));
	}
	public static void SetTag(string tag)
	{
		new NumericValues().Execute(new object[] { tag } , 106063);
	}
	public static bool IsSupported()
	{
		return (bool)(new NumericValues().Execute(null , 102635));
	}
	public D6A09BBC Config
	{
		get
		{
			return (D6A09BBC)(new NumericValues().Execute(new object[] { this } , 111112));
		}
		private set
		{
			new NumericValues().Execute(new object[] { this , value } , 82990);
		}
	}
	public static bool IsReady()
	{
		return (bool)(new NumericValues().Execute(null , 89023));
	}
	public static bool Confirm(bool value)
	{
		return (bool)(new NumericValues().Execute(new object[] { value } , 98606));
	}

	static StreamDecoder()
	{
		new NumericValues().Execute(null , 113751);
	}
}
internal class RangeDecoder
{
	public Stream Input;
	public uint Range;
	public uint Code;
	public void FInit()
	{
		Input = null;
	}
	private uint _location = 1;
	public uint BitDecoder_Decode(int numTotalBits)
	{
		uint r = Range;
		uint v = Code;
		uint val = 0;
		int i;
		for (i = numTotalBits; i > 0; i--)
		{
			r >>= 1;
			// n is 1 when v < r, because the unsigned subtraction wraps and sets the top bit. That
			// decodes a 0 and leaves v as it is; otherwise a 1 is decoded and r is taken from v,
			// with no branch.
			uint n = (v - r) >> 31;
			v -= r & (n - 1);
			val = (val << 1) | (1 - n);

			// When the range drops below 2^24, one more input byte is shifted in so that precision
			// holds.
			if (r < (1 << 24))
			{
				v = (v << 8) | (byte)Input.ReadByte();
				r <<= 8;
			}
		}
		Range = r;
		Code = v;
		return val;
	}

	public void Init(Stream module)
	{
		Input = module;
		Code = 0;
		Range = 0xFFFFFFFF;
		uint index;
		// Five bytes are read, but the 32-bit Code keeps only the last four.
		for (index = 0; index < 5; index++)
			Code = (Code << 8) | (byte)Input.ReadByte();
	}
}
public class ProbabilityTables
{
	private readonly Dictionary<uint, uint> entries;
	private readonly uint size;
	private readonly ResolverState state;
	public ProbabilityTables()
	{
		new NumericValues().Execute(new object[] { this } , 104176);
	}
}
public class SlidingWindow
{
	private uint _pos;
	private uint _windowSize;
	private uint _streamPos;
	private Stream _stream;
	public uint TotalPos;
	private byte[] _buffer;
	private uint _isEmpty = 1;
	public SlidingWindow()
	{
	}

	public void Flush()
	{
		uint size = _streamPos - _pos;
		if (size == 0)
			return;
		_stream.Write(_buffer, (int)_pos, (int)size);
		if (_streamPos >= _windowSize)
			_streamPos = 0;
		_pos = _streamPos;
	}
	public void CopyBlock(uint distance, uint len)
	{
		// A distance of 0 means the byte just written. If this underflows, adding _windowSize
		// wraps it back into the window: with a window of 16, _streamPos 2 and distance 4, this
		// gives 13.
		uint pos = _streamPos - distance - 1;
		if (pos >= _windowSize)
			pos += _windowSize;

		// Copying one byte at a time lets len exceed distance + 1, so recent bytes repeat.
		for (; len > 0; len--)
		{
			if (pos >= _windowSize)
				pos = 0;
			_buffer[(int)_streamPos++] = _buffer[(int)pos++];
			if (_streamPos >= _windowSize)
				Flush();
		}
	}

	public void ReleaseStream()
	{
		Flush();
		_stream = null;
	}
	public void Init(Stream stream, bool solid)
	{
		ReleaseStream();
		_stream = stream;
		// A solid init keeps the positions, so earlier window data stays available for copies.
		if (!solid)
		{
			_pos = 0;
			_streamPos = 0;
			TotalPos = 0;
		}
	}

	public void PutByte(byte value)
	{
		_buffer[(int)_streamPos++] = value;
		if (_streamPos >= _windowSize)
			Flush();
	}

	public byte GetByte(uint distance)
	{
		uint pos = _streamPos - distance - 1;
		if (pos >= _windowSize)
			pos += _windowSize;
		return _buffer[(int)pos];
	}
	public void CreateWindow(uint windowSize)
	{
		if (_windowSize != windowSize)
			_buffer = new byte[(int)windowSize];
		_windowSize = windowSize;
		_streamPos = 0;
		_pos = 0;
	}
}
