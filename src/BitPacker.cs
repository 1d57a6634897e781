/*
 * Packs two 4-byte values into one 4-byte value and splits it back: the first value keeps its low
 * bitForFirst bits and the second is shifted above them. BitUnion reinterprets each generic type's
 * bits as a uint, so First, Second and Output each need to be exactly 4 bytes wide.
 */
using System.Runtime.CompilerServices;

/// <summary>
/// Pack Two Info into a Output type
/// </summary>
/// <typeparam name="First"></typeparam>
/// <typeparam name="Second"></typeparam>
/// <typeparam name="Output"></typeparam>
public class BitPacker<First, Second, Output>
{
    // Reinterprets the 4 bytes of each type as a uint (.NET refuses explicit layout on a generic struct).
    private struct BitUnion
    {
        public static uint From(First first)
        {
            return Unsafe.As<First, uint>(ref first);
        }
        public static uint From(Second second)
        {
            return Unsafe.As<Second, uint>(ref second);
        }
        public static uint From(Output output)
        {
            return Unsafe.As<Output, uint>(ref output);
        }
        public static Output ToO(uint value)
        {
            return Unsafe.As<uint, Output>(ref value);
        }
        public static First ToF(uint value)
        {
            return Unsafe.As<uint, First>(ref value);
        }
        public static Second ToS(uint value)
        {
            return Unsafe.As<uint, Second>(ref value);
        }

    }

    int bitForFirst;
    uint mask;

    /// <summary>
    /// Builds a mask of the low bitForFirst bits. With 8, uint.MaxValue &lt;&lt; 8 is 0xFFFFFF00,
    /// and its complement is 0x000000FF.
    /// </summary>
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

        // Bits of first above the mask are dropped, and high bits of second are shifted out past
        // bit 31. With 8 bits, first 0x12 and second 0x3 give 0x312.
        uint pack = (firstui & mask) | (secondui << bitForFirst);

        return BitUnion.ToO(pack);
    }

    public void Unpack(Output pack, out First first, out Second second)
    {
        uint p = BitUnion.From(pack);

        uint firstUi = p & mask;
        // Reverses Pack: 0x312 & 0xFF gives 0x12 and 0x312 >> 8 gives 0x3, and each is then
        // reinterpreted back to its own type.
        uint secondUi = p >> bitForFirst;

        first = BitUnion.ToF(firstUi);
        second = BitUnion.ToS(secondUi);
    }
}
