// STAND-IN for the InputSimulator package (WindowsInput), which is not served: the members that
// CHEAT_CHECKER uses, pressing keys through user32's SendInput (Windows only).
using System;
using System.Runtime.InteropServices;
using WindowsInput.Native;

namespace WindowsInput.Native
{
    public enum VirtualKeyCode : ushort
    {
        END = 0x23,
        HOME = 0x24,
        INSERT = 0x2D,
        DELETE = 0x2E
    }
}

namespace WindowsInput
{
    public class KeyboardSimulator
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct KEYBDINPUT
        {
            public ushort wVk;
            public ushort wScan;
            public uint dwFlags;
            public uint time;
            public IntPtr dwExtraInfo;
        }

        // INPUT is a type followed by a union whose largest member (MOUSEINPUT) is 32 bytes on 64 bit.
        [StructLayout(LayoutKind.Explicit)]
        private struct INPUT
        {
            [FieldOffset(0)] public uint type;
            [FieldOffset(8)] public KEYBDINPUT ki;
            [FieldOffset(8)] private unsafe fixed byte union[32];
        }

        private const uint INPUT_KEYBOARD = 1, KEYEVENTF_EXTENDEDKEY = 0x1, KEYEVENTF_KEYUP = 0x2;

        [DllImport("user32.dll", SetLastError = true)]
        private static extern uint SendInput(uint count, INPUT[] inputs, int size);

        /// <summary>
        /// Presses and releases the key.
        /// </summary>
        public KeyboardSimulator KeyPress(VirtualKeyCode key)
        {
            var inputs = new INPUT[2];
            for (int i = 0; i < 2; i++)
            {
                inputs[i].type = INPUT_KEYBOARD;
                inputs[i].ki.wVk = (ushort)key;
                // Insert, Home, End and Delete are extended keys.
                inputs[i].ki.dwFlags = KEYEVENTF_EXTENDEDKEY | (i == 1 ? KEYEVENTF_KEYUP : 0);
            }
            if (SendInput(2, inputs, Marshal.SizeOf<INPUT>()) != 2)
                throw new InvalidOperationException("SendInput failed: " + Marshal.GetLastWin32Error());
            return this;
        }
    }

    public class InputSimulator
    {
        public KeyboardSimulator Keyboard { get; } = new KeyboardSimulator();
    }
}
