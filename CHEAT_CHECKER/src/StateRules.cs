/// <summary>
/// Holds a small state machine. Advance methods move State to a target below 7 when it is under 7,
/// otherwise to a higher value, while DecreaseState steps back. ClampIndex maps any input into 0–3.
/// </summary>
internal abstract class StateRules
{
    public static uint ClampIndex(uint value)
    {
        // Unsigned wraparound sends 0 and 1 to huge values, returning 3; for example, 4 gives 2
        // and 9 gives 3.
        value -= 2u;
        if (value < 4u)
        {
            return value;
        }
        return 3u;
    }

    public struct StateValue
    {
        public uint State;

        public void AdvanceToEight()
        {
            State = State < 7 ? 8 : 11u;
        }

        public void AdvanceToNine()
        {
            State = State < 7 ? 9 : 11u;
        }

        public void DecreaseState()
        {
            State = State < 4 ? 0 : State < 10 ? State-3 : State-6;
        }

        public void AdvanceToSeven()
        {
            State = State < 7 ? 7 : 10u;
        }

        public bool IsBelowSeven()
        {
            return State < 7;
        }
        public void Reset()
        {
            State = 0;
        }
    }
}
