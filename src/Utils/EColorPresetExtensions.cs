/*
 * Tests a flag with one bitwise AND; it is true if any bit of flag is set in value, so None always
 * yields false.
 */
namespace Utils
{
    public static class EColorPresetExtensions
    {
        public static bool HasFlagFast(this ColorPresetSet.EColorPreset value, ColorPresetSet.EColorPreset flag)
        {
            return (value & flag) != 0;
        }
    }
}
