// Stand-in for the .NET Micro Framework's Microsoft.SPOT.Hardware Cpu.Pin and OutputPort: a plain
// stand-in for a GPIO output pin (the relay's) that keeps the pin's state in memory.
namespace Microsoft.SPOT.Hardware
{
    public static class Cpu
    {
        public enum Pin
        {
        }
    }

    public class OutputPort
    {
        private bool _state;

        public OutputPort(Cpu.Pin portId, bool initialState)
        {
            _state = initialState;
        }

        public bool Read()
        {
            return _state;
        }

        public void Write(bool state)
        {
            _state = state;
        }
    }
}
