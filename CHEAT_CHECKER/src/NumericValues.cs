/*
 * Models interpreter stack values that wrap native integers, native unsigned integers, enums,
 * methods and field references. Numeric conversions are forwarded to an inner Int32Value or
 * Int64Value, chosen by IntPtr.Size. Each wrapper's __n23cea3962264f953caec7708 stores a raw
 * object and, where there is an inner value, rebuilds it from that object, so later conversions
 * follow the last stored value. Static helpers send a binary operation to the 32-bit or 64-bit
 * implementation. BodyReader keeps a range-ordered entry list with a stack of selected indices,
 * and ByteStreamReader decodes bytes and variable-length unsigned integers from a buffer by
 * advancing a position.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

public partial class NumericValues
{
    private sealed partial class IntPtrValue : NumericBase
    {
        public override int ToInt32()
        {
            return inner.ToInt32();
        }

        public override ushort ToUInt16()
        {
            return inner.ToUInt16();
        }

        /// <summary>
        /// Builds the inner value at the process pointer width, so a 4-byte process never widens to
        /// 64 bits. On 64-bit, ToInt64 keeps the full value.
        /// </summary>
        private static StackValue CreateValue(nint value)
        {
            if (IntPtr.Size == 4)
            {
                return new Int32Value(value.ToInt32());
            }

            return new Int64Value(value.ToInt64());
        }

        public override short ToInt16()
        {
            return inner.ToInt16();
        }

        /// <summary>
        /// Despite the name, this returns a remainder, computed by the 32-bit or the 64-bit
        /// implementation according to IntPtr.Size.
        /// </summary>
        public static StackValue PickLarger(StackValue left, StackValue right)
        {
            if (IntPtr.Size == 4)
            {
                return Int32Value.Modulo(left, right);
            }

            return Int64Value.Remainder(left, right);
        }

        public override nuint AsNUInt()
        {
            return inner.AsNUInt();
        }

        public override double ToDouble()
        {
            return inner.ToDouble();
        }

        public override float ToSingle()
        {
            return inner.ToSingle();
        }

        /// <summary>
        /// Divides with the integer width that matches the native pointer size.
        /// </summary>
        public static StackValue PickByPointerSize(StackValue left, StackValue right)
        {
            if (IntPtr.Size != 4)
            {
                return Int64Value.Divide(left, right);
            }

            return Int32Value.Divide(left, right);
        }

        public override void __n23cea3962264f953caec7708(object value)
        {
            // Unboxes directly to nint, so a null or differently typed object throws before either
            // field changes. The handle is stored first and the inner value is derived from it,
            // which keeps the two in step.
            handle = (nint)value;
            inner = CreateValue(handle);
        }

        public override nint ToIntPtr()
        {
            // Returns the stored handle itself rather than converting the inner value back, so no
            // width round-trip happens.
            return handle;
        }

        /// <summary>
        /// Despite the name, this performs a left shift at the pointer width.
        /// </summary>
        public static StackValue PickSmaller(StackValue left, StackValue right)
        {
            if (IntPtr.Size == 4)
            {
                return Int32Value.ShiftLeft(left, right);
            }

            return Int64Value.ShiftLeft(left, right);
        }

        /// <summary>
        /// The 64-bit and 32-bit paths call differently named NOR helpers, chosen by IntPtr.Size.
        /// </summary>
        public static StackValue PickOrdinal(StackValue left, StackValue right)
        {
            if (IntPtr.Size != 4)
            {
                return Int64Value.NorValues(left, right);
            }

            return Int32Value.BitwiseNor(left, right);
        }
    }

    /// <summary>
    /// Holds a reflected method as a stack value; it has no numeric inner value and converts only
    /// to an object or a function pointer.
    /// </summary>
    private sealed class MethodCallValue : NumericBase
    {
        private MethodBase method;

        public override StackValue Clone()
        {
            // The clone shares the same MethodBase reference, so both values describe the same
            // method.
            return new MethodCallValue(method);
        }

        public override object ToObject()
        {
            return method;
        }

        public override nint ToIntPtr()
        {
            // Resolves the method's native entry point through its runtime handle each time it is
            // asked, instead of caching it.
            return method.MethodHandle.GetFunctionPointer();
        }

        public override void __n23cea3962264f953caec7708(object value)
        {
            // A plain reference cast, so null is stored without error, and ToIntPtr would then
            // throw.
            method = (MethodBase)value;
        }

        public MethodCallValue(MethodBase value)
        {
            method = value;
        }
    }

    private sealed partial class EnumValue : NumericBase
    {
        /// <summary>
        /// Derived from enumValue by FromEnum whenever a value is stored; every numeric conversion
        /// below reads from it.
        /// </summary>
        private StackValue innerValue;
        private Enum enumValue;

        public override Type GetClrType()
        {
            return enumValue.GetType();
        }

        public override void __n23cea3962264f953caec7708(object value)
        {
            if (value == null)
            {
                // Rejects null explicitly; a non-null object that is not an Enum still fails at
                // the cast below with InvalidCastException.
                throw new ArgumentException();
            }

            enumValue = (Enum)value;
            innerValue = FromEnum(enumValue);
        }

        public override uint ToUInt32()
        {
            return innerValue.ToUInt32();
        }

        public override long ToInt64()
        {
            return innerValue.ToInt64();
        }

        public override object ToObject()
        {
            return enumValue;
        }

        public override float ToSingle()
        {
            return innerValue.ToSingle();
        }

        public override short ToInt16()
        {
            return innerValue.ToInt16();
        }

        public override double ToDouble()
        {
            return innerValue.ToDouble();
        }

        /// <summary>
        /// Maps the enum's underlying type to a signed stack value by bit pattern. For example, a
        /// uint enum holding 0xFFFFFFFF becomes Int32Value(-1), and a ulong enum holding
        /// ulong.MaxValue becomes Int64Value(-1). Any other type code throws
        /// InvalidOperationException.
        /// </summary>
        private static StackValue FromEnum(Enum value)
        {
            switch (value.GetTypeCode())
            {
                case TypeCode.Byte:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                    return new Int32Value((int)Convert.ToUInt32(value));
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.Int32:
                    return new Int32Value(Convert.ToInt32(value));
                case TypeCode.UInt64:
                    return new Int64Value((long)Convert.ToUInt64(value));
                case TypeCode.Int64:
                    return new Int64Value(Convert.ToInt64(value));
                default:
                    throw new InvalidOperationException();
            }
        }

        public override StackValue Clone()
        {
            // Rebuilds the clone from the enum object, so its inner value is derived again rather
            // than shared.
            return new EnumValue(enumValue);
        }

        public override nint ToIntPtr()
        {
            // Widens through long in both branches. On 4-byte platforms the value comes from
            // ToInt32, so it always fits the IntPtr(long) constructor.
            long value;
            if (IntPtr.Size != 4)
            {
                value = ToInt64();
            }
            else
            {
                value = ToInt32();
            }

            return new IntPtr(value);
        }

        public override ushort ToUInt16()
        {
            return innerValue.ToUInt16();
        }

        public override byte ToByte()
        {
            return innerValue.ToByte();
        }

        public override nuint AsNUInt()
        {
            // Mirrors ToIntPtr with unsigned conversions: the 32-bit path reads ToUInt32 and
            // widens it to ulong.
            ulong value;
            if (IntPtr.Size != 4)
            {
                value = ToUInt64();
            }
            else
            {
                value = ToUInt32();
            }

            return new UIntPtr(value);
        }

        public override int ToInt32()
        {
            return innerValue.ToInt32();
        }

        public override sbyte ToSByte()
        {
            return innerValue.ToSByte();
        }

        public override ulong ToUInt64()
        {
            return innerValue.ToUInt64();
        }
    }

    private sealed partial class FieldValue : ElementBase
    {
        /// <summary>
        /// Object whose field is accessed; reads and writes go through its GetFieldValue and
        /// SetFieldValue.
        /// </summary>
        private StackValue target;
        private FieldInfo field;

        public override Type GetClrType()
        {
            return field.FieldType;
        }

        public override void __n23cea3962264f953caec7708(object value)
        {
            // Writes through to the target immediately instead of keeping a local copy, so the
            // stored value lives in the target.
            target.SetFieldValue(field, value);
        }

        public override object ToObject()
        {
            // Reads the field again on every call, so changes made through the target show up
            // here.
            return target.GetFieldValue(field);
        }

        public override StackValue Clone()
        {
            // The clone refers to the same field and target, so writes through either one affect
            // the same storage.
            return new FieldValue(field, target);
        }
    }

    private abstract class ElementBase : NumericBase
    {
        public override bool IsNullValue()
        {
            return true;
        }
    }

    /// <summary>
    /// Stores ArgumentList entries ordered by key range. A stack of indices into that list records
    /// the entries selected by WriteValue, and PopEntry and PeekEntry read through that stack.
    /// </summary>
    private sealed class BodyReader : CursorBase
    {
        private Stack<int> indexStack;
        private List<ArgumentList> entries;

        public ArgumentList PopEntry()
        {
            // Throws InvalidOperationException when nothing has been selected; GetDepth reports
            // how many selections remain.
            return entries[indexStack.Pop()];
        }

        public override int ReadValue()
        {
            return 0;
        }

        public ArgumentList PeekEntry()
        {
            return entries[indexStack.Peek()];
        }

        public int GetDepth()
        {
            return indexStack.Count;
        }

        public override void WriteValue(int key)
        {
            // Every entry whose low key equals the key is pushed, in list order, so one key can
            // push several indices and the last match ends on top of the stack.
            for (int i = 0; i < entries.Count; i++)
            {
                if (entries[i].GetLowKey() == key)
                {
                    indexStack.Push(i);
                }
            }
        }

        public void AddEntry(int lowKey, int highKey, byte kind, int value, int extra)
        {
            ArgumentList entry = null;
            // An existing entry counts only when both the low and the high key match; a matching
            // low key alone creates a new entry.
            for (int i = 0; i < entries.Count; i++)
            {
                ArgumentList current = entries[i];
                if (current.GetLowKey() == lowKey && current.GetHighKey() == highKey)
                {
                    entry = current;
                    break;
                }
            }

            if (entry == null)
            {
                bool inserted = false;
                entry = new ArgumentList(lowKey, highKey);
                // Inserts before the first entry that the new one compares below, so a list
                // already ordered by CompareRange stays ordered. If no such entry exists, the new
                // one is appended.
                for (int i = 0; i < entries.Count; i++)
                {
                    if (entry.CompareRange(entries[i]) < 0)
                    {
                        entries.Insert(i, entry);
                        inserted = true;
                        break;
                    }
                }

                if (!inserted)
                {
                    entries.Add(entry);
                }
            }

            // Items are added to the matched or the new entry, so repeated calls with the same key
            // pair build up items in a single entry.
            entry.AddItem(kind, value, extra);
        }
    }

    private sealed class ByteStreamReader
    {
        private int position;
        private byte[] data;

        /// <summary>
        /// Reads an unsigned integer whose length is set by the first byte. When the top bit is
        /// clear, the value uses 1 byte (0x05 gives 5). When the bits are 10, it uses 2 bytes (0x81
        /// 0x02 gives 258). Otherwise it uses 4 bytes with the low 5 bits of the first byte (0xC0
        /// 0x00 0x12 0x34 gives 4660). Reading past the end of data throws
        /// IndexOutOfRangeException.
        /// </summary>
        public uint ReadEncodedUInt()
        {
            byte first = data[position];
            uint result;
            if ((first & 0x80) == 0)
            {
                result = data[position] & 0x7Fu;
                position += 1;
            }
            else if ((first & 0x40) == 0)
            {
                result = ((data[position] & 0x3Fu) << 8) + data[position + 1];
                position += 2;
            }
            else
            {
                result = (uint)(((data[position] & 0x1F) << 24) + (data[position + 1] << 16) + (data[position + 2] << 8) + data[position + 3]);
                position += 4;
            }

            return result;
        }

        public byte ReadByte()
        {
            int current = position;
            position = current + 1;
            return data[current];
        }

        private enum ShiftAmount
        {
            Shift32 = 32,
            Shift21 = 21,
            Shift9 = 9,
            Shift7 = 7,
            Shift65 = 65,
            Shift6 = 6,
            Shift17 = 17,
            Shift11 = 11,
            Shift15 = 15,
            Shift31 = 31,
            Shift2 = 2,
            Shift26 = 26,
            Shift12 = 12,
            Shift10 = 10,
            Shift69 = 69,
            Shift25 = 25,
            Shift16 = 16,
            Shift20 = 20,
            Shift24 = 24,
            Shift19 = 19,
            Shift3 = 3,
            Shift27 = 27,
            Shift22 = 22,
            Shift8 = 8,
            Shift14 = 14,
            Shift0 = 0,
            Shift28 = 28,
            Shift5 = 5,
            Shift1 = 1,
            Shift4 = 4,
            Shift13 = 13,
            Shift29 = 29,
            Shift30 = 30,
            Shift18 = 18,
            Shift23 = 23
        }
    }

    private sealed partial class Boxer : NumericBase
    {
        private StackValue inner;
        /// <summary>
        /// The stored native unsigned value. ToObject and AsNUInt return it directly, while the
        /// other conversions go through inner.
        /// </summary>
        private nuint address;

        public override int ToInt32()
        {
            return inner.ToInt32();
        }

        /// <summary>
        /// On 32-bit platforms the value keeps its bit pattern, so 0xFFFFFFFF becomes
        /// Int32Value(-1). On 64-bit platforms the ulong is cast to long in the same way.
        /// </summary>
        private static StackValue FromNativeUInt(nuint value)
        {
            if (IntPtr.Size == 4)
            {
                return new Int32Value((int)value.ToUInt32());
            }

            return new Int64Value((long)value.ToUInt64());
        }

        public override uint ToUInt32()
        {
            return inner.ToUInt32();
        }

        public override object ToObject()
        {
            return address;
        }

        public override nuint AsNUInt()
        {
            return address;
        }

        public override ulong ToUInt64()
        {
            return inner.ToUInt64();
        }

        public override float ToSingle()
        {
            return inner.ToSingle();
        }

        public override byte ToByte()
        {
            return inner.ToByte();
        }

        public override StackValue Clone()
        {
            return new Boxer(address);
        }

        public override void __n23cea3962264f953caec7708(object value)
        {
            // Unboxes to nuint, so only a boxed nuint is accepted. The inner value is rebuilt at
            // once, so conversions never read a value left over from an earlier store.
            address = (nuint)value;
            inner = FromNativeUInt(address);
        }

        public override ushort ToUInt16()
        {
            return inner.ToUInt16();
        }

        /// <summary>
        /// Chooses between two helpers by pointer width: BoxOps.WrapAsInt64 on 8-byte platforms and
        /// ArrayAllocator.TruncateToInt32 on 4-byte platforms.
        /// </summary>
        public static StackValue Wrap(StackValue value)
        {
            if (IntPtr.Size != 4)
            {
                return BoxOps.WrapAsInt64(value);
            }

            return ArrayAllocator.TruncateToInt32(value);
        }

        public override nint ToIntPtr()
        {
            return inner.ToIntPtr();
        }

        public override double ToDouble()
        {
            return inner.ToDouble();
        }

        public override short ToInt16()
        {
            return inner.ToInt16();
        }

        public override long ToInt64()
        {
            return inner.ToInt64();
        }
    }
}
