namespace GalsaNia.Quatatia.Helper
{
    /// <summary>
    /// Seeded pseudo-random numbers (Park-Miller minimal standard generator): the same seed always
    /// gives the same sequence, so client and server can roll the same values.
    /// </summary>
    public class TotallyRandomNumbers
    {
        private const long Modulus = 2147483647;
        private const long Multiplier = 16807;

        private readonly int _seed;
        private long _state;
        private int _rolls;

        public TotallyRandomNumbers(int seed)
        {
            _seed = seed;
            // The generator needs a state between 1 and Modulus - 1; other seeds are folded into it.
            _state = ((long)seed % (Modulus - 1) + (Modulus - 1)) % (Modulus - 1) + 1;
        }

        /// <summary>
        /// Next number from 0 up to but not including max.
        /// </summary>
        public int GetNextInt(int max)
        {
            _state = (_state * Multiplier) % Modulus;
            _rolls++;
            return (int)(_state % max);
        }

        public override string ToString()
        {
            return "Seed: " + _seed + ", rolls: " + _rolls + ", state: " + _state;
        }
    }
}
