/*
 * Holds value types of a virtual machine as subclasses of VmValue, each with the same set of
 * conversions (ToInt32, ToSingle, ToObject and so on), so any value can be read as any primitive.
 * PointerReference does every read and write through Marshal at the unmanaged address aee, and the
 * type E0B5CE8E decides how those bytes are read. SingleValue holds a float and offers static
 * arithmetic, comparison and conversion helpers that return a new SingleValue or Int32Value
 * instead of changing an operand. Int16Value holds a short, and its checked narrowing reports
 * overflow through flags on the value it returns.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public partial class VirtualMachine
{
    private sealed partial class PointerReference : ReferenceValue
    {
        /// <summary>
        /// For a value type the whole struct is copied out with PtrToStructure. Otherwise the type
        /// code of E0B5CE8E picks how many bytes to read at aee and how to cast them. Any type
        /// outside the listed primitives throws ArgumentException.
        /// </summary>
        public override object ToObject()
        {
            if (E0B5CE8E.IsValueType)
            {
                return Marshal.PtrToStructure(aee, E0B5CE8E);
            }

            switch (Type.GetTypeCode(E0B5CE8E))
            {
                case TypeCode.Char:
                    return (char)Marshal.ReadInt16(aee);
                case TypeCode.SByte:
                    // The signed cast reinterprets the byte, so a stored 0xFF comes back as -1,
                    // while the Byte case returns 255.
                    return (sbyte)Marshal.ReadByte(aee);
                case TypeCode.Byte:
                    return Marshal.ReadByte(aee);
                case TypeCode.Int16:
                    return Marshal.ReadInt16(aee);
                case TypeCode.UInt16:
                    return (ushort)Marshal.ReadInt16(aee);
                case TypeCode.Int32:
                    return Marshal.ReadInt32(aee);
                case TypeCode.UInt32:
                    return (uint)Marshal.ReadInt32(aee);
                case TypeCode.Int64:
                    return Marshal.ReadInt64(aee);
                case TypeCode.UInt64:
                    return (ulong)Marshal.ReadInt64(aee);
                case TypeCode.Single:
                    // Marshal has no float reader, so the 32 bits are read as an integer and
                    // reinterpreted through a byte array. The pattern 0x3F800000 yields 1.0f.
                    // GetBytes and ToSingle use the same byte order, so the bits arrive unchanged.
                    return BitConverter.ToSingle(BitConverter.GetBytes(Marshal.ReadInt32(aee)), 0);
                case TypeCode.Double:
                    return BitConverter.ToDouble(BitConverter.GetBytes(Marshal.ReadInt64(aee)), 0);
                default:
                    throw new ArgumentException();
            }
        }

        public override ulong ToUInt64()
        {
            // The cast keeps the bit pattern, so eight 0xFF bytes give ulong.MaxValue and no
            // exception.
            return (ulong)Marshal.ReadInt64(aee);
        }

        public override nuint ToUIntPtr()
        {
            // Reads as many bytes as a native pointer takes. In a 32-bit process the uint cast
            // zero-extends, so 0xFFFFFFFF becomes 4294967295, not -1.
            long raw = IntPtr.Size == 4 ? (uint)Marshal.ReadInt32(aee) : Marshal.ReadInt64(aee);
            return new UIntPtr((ulong)raw);
        }

        public override sbyte ToSByte()
        {
            return (sbyte)Marshal.ReadByte(aee);
        }

        public override int ToInt32()
        {
            return Marshal.ReadInt32(aee);
        }

        public override byte ToByte()
        {
            return Marshal.ReadByte(aee);
        }

        public override short ToInt16()
        {
            return Marshal.ReadInt16(aee);
        }

        public override float ToSingle()
        {
            return BitConverter.ToSingle(BitConverter.GetBytes(Marshal.ReadInt32(aee)), 0);
        }

        public override VmValue Clone()
        {
            // The copy points at the same address, so a write through either instance changes the
            // same memory.
            return new PointerReference(aee, E0B5CE8E);
        }

        public override ushort ToUInt16()
        {
            return (ushort)Marshal.ReadInt16(aee);
        }

        public override long ToInt64()
        {
            return Marshal.ReadInt64(aee);
        }

        public override char ToChar()
        {
            return (char)Marshal.ReadInt16(aee);
        }

        public override nint ToIntPtr()
        {
            // Unlike ToUIntPtr, the 32-bit read here is sign-extended, so 0xFFFFFFFF gives -1.
            long raw = IntPtr.Size == 4 ? Marshal.ReadInt32(aee) : Marshal.ReadInt64(aee);
            return new IntPtr(raw);
        }

        /// <summary>
        /// Null is rejected before anything is written. Value types are marshalled whole with
        /// fDeleteOld false, so the old contents at aee are not destroyed first. For other targets
        /// the runtime type of value picks the write width, not E0B5CE8E.
        /// </summary>
        public override void SetValue(object value)
        {
            if (value == null)
            {
                throw new ArgumentException();
            }

            if (E0B5CE8E.IsValueType)
            {
                Marshal.StructureToPtr(value, aee, false);
                return;
            }

            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Char:
                    Marshal.WriteInt16(aee, Convert.ToChar(value));
                    return;
                case TypeCode.SByte:
                    // Each unsigned or signed kind is cast to the same-width type Marshal can
                    // write, and the bits are kept: sbyte -1 is stored as 0xFF and ushort 65535 as
                    // 0xFFFF.
                    Marshal.WriteByte(aee, (byte)Convert.ToSByte(value));
                    return;
                case TypeCode.Byte:
                    Marshal.WriteByte(aee, Convert.ToByte(value));
                    return;
                case TypeCode.Int16:
                    Marshal.WriteInt16(aee, Convert.ToInt16(value));
                    return;
                case TypeCode.UInt16:
                    Marshal.WriteInt16(aee, (short)Convert.ToUInt16(value));
                    return;
                case TypeCode.Int32:
                    Marshal.WriteInt32(aee, Convert.ToInt32(value));
                    return;
                case TypeCode.UInt32:
                    Marshal.WriteInt32(aee, (int)Convert.ToUInt32(value));
                    return;
                case TypeCode.Int64:
                    Marshal.WriteInt64(aee, Convert.ToInt64(value));
                    return;
                case TypeCode.UInt64:
                    Marshal.WriteInt64(aee, (long)Convert.ToUInt64(value));
                    return;
                case TypeCode.Single:
                    // The float's bit pattern is written as an Int32, the reverse of the read in
                    // ToObject, so a write followed by a read gives back exactly the same float.
                    Marshal.WriteInt32(aee, BitConverter.ToInt32(BitConverter.GetBytes(Convert.ToSingle(value)), 0));
                    return;
                case TypeCode.Double:
                    Marshal.WriteInt64(aee, BitConverter.ToInt64(BitConverter.GetBytes(Convert.ToDouble(value)), 0));
                    return;
                default:
                    throw new ArgumentException();
            }
        }

        public override uint ToUInt32()
        {
            return (uint)Marshal.ReadInt32(aee);
        }

        public override double ToDouble()
        {
            return BitConverter.ToDouble(BitConverter.GetBytes(Marshal.ReadInt64(aee)), 0);
        }
    }

    /// <summary>
    /// Keeps its float in _value. The static helpers take any VmValue and convert it with ToSingle,
    /// so an operand does not have to be a SingleValue.
    /// </summary>
    private sealed class SingleValue : NumericValue
    {
        /// <summary>
        /// Compare returns its outcome as bits in an Int32Value, and these are the only two bits it
        /// can set.
        /// </summary>
        private const int EqualFlag = 2;
        private const int LessFlag = 64;

        private float _value;

        public SingleValue(float value)
        {
            _value = value;
        }

        public static VmValue Divide(VmValue left, VmValue right)
        {
            return new SingleValue(left.ToSingle() / right.ToSingle());
        }

        /// <summary>
        /// Gives the same result as Divide, since both operands are converted to float before the
        /// division.
        /// </summary>
        public static VmValue DivideUnsigned(VmValue left, VmValue right)
        {
            return new SingleValue(left.ToSingle() / right.ToSingle());
        }

        public static VmValue Negate(VmValue value)
        {
            return new SingleValue(-value.ToSingle());
        }

        public static VmValue Add(VmValue left, VmValue right)
        {
            return new SingleValue(left.ToSingle() + right.ToSingle());
        }

        /// <summary>
        /// Uses the C# float remainder, whose sign follows the dividend: -7 % 3 gives -1.
        /// </summary>
        public static VmValue Remainder(VmValue left, VmValue right)
        {
            return new SingleValue(left.ToSingle() % right.ToSingle());
        }

        /// <summary>
        /// Equal sets only EqualFlag (2), less sets only LessFlag (64), and greater sets neither,
        /// giving 0. If either operand is NaN both tests fail, so the result is also 0, the same as
        /// greater.
        /// </summary>
        public static VmValue Compare(VmValue left, VmValue right)
        {
            float first = left.ToSingle();
            float second = right.ToSingle();
            int flags = 0;

            if (first == second)
            {
                flags |= EqualFlag;
            }
            else if (first < second)
            {
                flags |= LessFlag;
            }

            return new Int32Value(flags);
        }

        public static VmValue FromSingle(VmValue value)
        {
            return new SingleValue(value.ToSingle());
        }

        /// <summary>
        /// Bit 1 of the source's flags marks it as unsigned. A signed source reinterprets the 64
        /// bits as long, so ulong.MaxValue becomes -1 and then -1.0f. An unsigned source goes
        /// through double first and gives about 1.8e19.
        /// </summary>
        public static VmValue FromInteger(VmValue value)
        {
            ulong raw = value.ToUInt64();
            bool isUnsigned = (value.GetFlags() & 1) > 0;
            float result;
            if (!isUnsigned)
            {
                result = (long)raw;
            }
            else
            {
                double converted = raw;
                result = (float)converted;
            }
            return new SingleValue(result);
        }

        /// <summary>
        /// The cast truncates toward zero: 2.9f gives 2 and -2.9f gives -2.
        /// </summary>
        public override long ToInt64()
        {
            return (long)_value;
        }

        public override object ToObject()
        {
            return _value;
        }

        public override ushort ToUInt16()
        {
            return (ushort)_value;
        }

        public override Type GetValueType()
        {
            return typeof(float);
        }

        public override void SetValue(object value)
        {
            _value = Convert.ToSingle(value);
        }

        public override int ToInt32()
        {
            return (int)_value;
        }

        public override float ToSingle()
        {
            return _value;
        }

        public override nint ToIntPtr()
        {
            // In a 32-bit process the float is truncated to int before widening, so the pointer
            // holds at most a 32-bit signed value.
            long raw = IntPtr.Size == 4 ? (int)_value : (long)_value;
            return new IntPtr(raw);
        }

        public override sbyte ToSByte()
        {
            return (sbyte)_value;
        }

        public override nuint ToUIntPtr()
        {
            ulong raw = IntPtr.Size == 4 ? (uint)_value : (ulong)_value;
            return new UIntPtr(raw);
        }

        /// <summary>
        /// Convert.ToBoolean on a float is false only for zero, so 0.5f gives true.
        /// </summary>
        public override bool ToBoolean()
        {
            return Convert.ToBoolean(_value);
        }

        public override uint ToUInt32()
        {
            return (uint)_value;
        }

        public override double ToDouble()
        {
            return _value;
        }

        public override ulong ToUInt64()
        {
            return (ulong)_value;
        }

        public override short ToInt16()
        {
            return (short)_value;
        }

        public override VmValue Clone()
        {
            return new SingleValue(_value);
        }

        public override char ToChar()
        {
            // Going through ushort keeps the result in the 16-bit char range: 65.0f gives 'A'.
            return (char)(ushort)_value;
        }

        public override byte ToByte()
        {
            return (byte)_value;
        }
    }

    private sealed partial class Int16Value : VmValue
    {
        /// <summary>
        /// The bit ToInt16Checked sets when the source does not fit in a short.
        /// </summary>
        private const int OverflowFlag = 32;

        private short _value;

        public override int ToInt32()
        {
            return _value;
        }

        public override byte ToByte()
        {
            return (byte)_value;
        }

        /// <summary>
        /// Widens to an Int32Value with the sign kept, so -5 stays -5 in 32-bit form.
        /// </summary>
        public override NumericValue ToNumeric()
        {
            return new Int32Value(ToInt32());
        }

        public override sbyte ToSByte()
        {
            return (sbyte)_value;
        }

        /// <summary>
        /// Sign-extends before reinterpreting, so -1 gives 4294967295.
        /// </summary>
        public override uint ToUInt32()
        {
            return (uint)_value;
        }

        public override short ToInt16()
        {
            return _value;
        }

        public override VmValue Clone()
        {
            return new Int16Value(_value);
        }

        public override object ToObject()
        {
            return _value;
        }

        public static VmValue ToInt16Checked(VmValue value)
        {
            long raw = value.ToInt64();
            int flags = 0;

            // The value is compared as signed, so anything outside -32768..32767 sets the flag. 40000
            // sets it and stores -25536 after the short cast; -5 fits and stays -5.
            if (raw < short.MinValue || raw > short.MaxValue)
            {
                flags |= OverflowFlag;
            }

            // The result is an Int32Value holding the sign-extended short, not an Int16Value. The
            // overflow flag is carried on it through SetFlags.
            VmValue result = new Int32Value((short)raw);
            result.SetFlags(flags);
            return result;
        }

        public override ushort ToUInt16()
        {
            return (ushort)_value;
        }

        public override void SetValue(object value)
        {
            _value = Convert.ToInt16(value);
        }
    }

    private sealed partial class InstructionReader : ReaderBase
    {
        private uint _position;
        private Stack<int> _markers;
        private uint _length;

        /// <summary>
        /// Reinterprets the 64 bits returned by ReadInt64 as an IEEE double, so this read has the
        /// same width and byte order as ReadInt64. The pattern 0x3FF0000000000000 yields 1.0.
        /// </summary>
        public double ReadDouble()
        {
            long raw = ReadInt64();
            return BitConverter.ToDouble(BitConverter.GetBytes(raw), 0);
        }
    }
}
