/*
 * Reply to createIgnoreByUsername: whether the ignore succeeded, and the backend's reason text.
 */
using GalsaNia.Quatatia.Modules.Friends.Ignore;

namespace GalsaNia.Quatatia.Modules.Friends.Ignore
{
    public class IgnoreUserByNameResult
    {
        public IgnoreUserByNameResult() { }

        public bool success { get; set; }

        public string reason { get; set; }

    }
}
