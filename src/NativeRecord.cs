using System.Runtime.InteropServices;

/// <summary>
/// Fixed layout record exchanged with native code.
/// </summary>
struct NativeRecord
{
    /// <summary>
    /// ByValTStr with SizeConst 32 gives a fixed 32-character buffer; longer strings are truncated
    /// when marshalled.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
    public string TextValue01;
    /// <summary>
    /// Field order and types set the unmanaged layout, so reordering breaks native code that reads
    /// it.
    /// </summary>
    public short ShortValue01;
    public short ShortValue02;
    public short ShortValue03;
    public short ShortValue04;
    public int IntValue01;
    public short ShortValue05;
    public short ShortValue06;
    public short ShortValue07;
    public short ShortValue08;
    public short ShortValue09;
    public short ShortValue10;
    public short ShortValue11;
    public short ShortValue12;
    public short ShortValue13;
    public short ShortValue14;
    public short ShortValue15;
    public short ShortValue16;
    public short ShortValue17;
    /// <summary>
    /// A second fixed 32-character text field in the middle of the record.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
    public string TextValue02;
    public short ShortValue18;
    public short ShortValue19;
    /// <summary>
    /// The struct ends with twelve consecutive ints.
    /// </summary>
    public int IntValue02;
    public int IntValue03;
    public int IntValue04;
    public int IntValue05;
    public int IntValue06;
    public int IntValue07;
    public int IntValue08;
    public int IntValue09;
    public int IntValue10;
    public int IntValue11;
    public int IntValue12;
    public int IntValue13;
}
