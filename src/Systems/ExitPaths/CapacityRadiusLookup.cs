/*
 * Maps a capacity to a radius by picking a factor from capacity bands and halving it, so capacity
 * 150 gives 0.7 and returns 0.35, while zero or negative capacity keeps the 0.6 default and
 * returns 0.3.
 */
namespace Systems.ExitPaths
{
    public static class CapacityRadiusLookup
    {
        public static float GetRadiusForCapacity(int capacity)
        {
            float factor = 0.6f;
            if (capacity <= 120 && capacity > 0)
            {
                factor = 0.6f;
            }
            else if (capacity >= 121 && capacity <= 180)
            {
                factor = 0.7f;
            }
            else if (capacity >= 181 && capacity <= 240)
            {
                factor = 0.9f;
            }
            else if (capacity >= 241)
            {
                factor = 1.1f;
            }

            return factor * 0.5f;
        }
    }
}
