using Newtonsoft.Json;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Items.Patterns
{
    /// <summary>
    /// Pattern data loaded from JSON: the texture slot, the texture name and the product it belongs
    /// to.
    /// </summary>
    public class VOPattern
    {
        /// <summary>
        /// Gets or sets the name of the texture slot to be used.
        /// </summary>
        /// <value>The name of the texture slot.</value>
        [JsonProperty("texture_slot")]
        public string TextureSlot { get; set; }

        /// <summary>
        /// Gets or sets the name of the texture. 
        /// </summary>
        /// <value>The name of the texture.</value>
        [JsonProperty("pattern_texture")]
        public string PatternTexture { get; set; }

        /// <summary>
        /// The texture is loaded from Resources on every read. A missing name yields no texture.
        /// </summary>
        public Texture Texture
        {
            get { return Resources.Load<Texture>("Textures/Patterns/" + PatternTexture);}
        }

		[JsonProperty("product_id")]
		public string ProductId { get; set; }
    }
}
