/*
 * Four mosaic parts, Part1 to Part4; Part1 is the default value.
 */
namespace Mosaic
{
    public enum Mosaic
    {
        Part1,
        Part2,
        Part3,
        Part4
    }
}
