// Stand-in for the Tahoe-II board's TSC2046 temperature sensor (DeviceSolutions.SPOT.Hardware.TahoeII):
// the reading in degrees Celsius comes from the environment variable TSC2046_TEMPERATURE, a number
// in invariant culture. Where that is unset or not a number it throws, as a failing sensor would.
using System;
using System.Globalization;

namespace DeviceSolutions.SPOT.Hardware.TahoeII
{
    public static class Tsc2046
    {
        public static double ReadTemperature()
        {
            return double.Parse(Environment.GetEnvironmentVariable("TSC2046_TEMPERATURE"), CultureInfo.InvariantCulture);
        }
    }
}
