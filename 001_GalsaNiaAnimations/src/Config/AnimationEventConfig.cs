using System;

namespace GalsaNia.Animations.Config
{
    /// <summary>
    /// An event a clip raises by Id while it plays; Name names the effect it triggers, and its
    /// properties ("type", "assetId", ...) say what the handlers do.
    /// </summary>
    [Serializable]
    public class AnimationEventConfig
    {
        public string Id = string.Empty;
        public string Name = string.Empty;
        public PropertyCollection Properties = new PropertyCollection();
    }
}
