using System.Runtime.InteropServices;

/// <summary>
/// Pack Two Info into a Output type
/// </summary>
/// <typeparam name="First"></typeparam>
/// <typeparam name="Second"></typeparam>
/// <typeparam name="Output"></typeparam>
public class BitPacker<First, Second, Output>
{
    [StructLayout(LayoutKind.Explicit)]
    private struct BitUnion
    {
        [FieldOffset(0)]
        public First first;
        [FieldOffset(0)]
        public Second second;
        [FieldOffset(0)]
        public Output output;

        [FieldOffset(0)]
        public uint value;

        public static uint From(First first)
        {
            return new BitUnion() {first = first}.value;
        }
        public static uint From(Second second)
        {
            return new BitUnion() {second = second}.value;
        }
        public static uint From(Output output)
        {
            return new BitUnion() {output= output}.value;
        }
        public static Output ToO(uint value)
        {
            return new BitUnion() { value = value }.output;
        }
        public static First ToF(uint value)
        {
            return new BitUnion() { value = value }.first;
        }
        public static Second ToS(uint value)
        {
            return new BitUnion() { value = value }.second;
        }

    }

    int bitForFirst;
    uint mask;

    public BitPacker(int bitForFirst)
    {
        this.bitForFirst = bitForFirst;
        mask = uint.MaxValue;
        mask = mask << bitForFirst;
        mask = ~mask;
    }

    public Output Pack(First first, Second second)
    {
        uint firstui = BitUnion.From(first);
        uint secondui = BitUnion.From(second);

        uint pack = (firstui & mask) | (secondui << bitForFirst);

        return BitUnion.ToO(pack);
    }

    public void Unpack(Output pack, out First first, out Second second)
    {
        uint p = BitUnion.From(pack);

        uint secondUi = p & mask;
        uint firstUi = p >> bitForFirst;

        first = BitUnion.ToF(secondUi);
        second = BitUnion.ToS(firstUi);
    }
}
