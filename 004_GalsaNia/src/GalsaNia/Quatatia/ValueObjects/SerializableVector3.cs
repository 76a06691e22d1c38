namespace GalsaNia.Quatatia.ValueObjects
{
    /// <summary>
    /// A position as three plain numbers, so it can be stored and read from JSON as "x", "y" and
    /// "z".
    /// </summary>
    [System.Serializable]
    public class SerializableVector3
    {
        public float x;
        public float y;
        public float z;
    }
}
