/*
 * Settings2 is a plain data holder whose constructor starts every instance as Invalid, with zero
 * attempts, an empty hash and empty strings, and timestamps at DateTime.MaxValue.
 */
using System;

public class Settings2
{
    public DateTime LastChecked;
    public string Key;
    public string Label;
    public byte[] Hash;
    public int Attempts;
    public DateTime LastUpdated;
    public SettingsStatus Status;

    public Settings2()
    {
        Status = SettingsStatus.Invalid;
        LastChecked = DateTime.MaxValue;
        LastUpdated = DateTime.MaxValue;
        Attempts = 0;
        Hash = new byte[0];
        Key = "";
        Label = "";
    }
}

public enum SettingsStatus
{
    Invalid,
    Valid
}
