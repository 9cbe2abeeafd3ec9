/// <summary>
/// Groups four unsigned 32-bit values into one mutable value type.
/// </summary>
internal struct ABCDStruct
{
    public uint A;
    public uint B;
    public uint C;
    public uint D;
}
