/*
 * Serializable shapes for JsonUtility: JSONDataList keeps the raw text and the parsed Items.
 */
namespace Alvario.Modules.CrossPromotion
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public abstract class JSONData
    {
    }

    [Serializable]
    public class JSONDataList
    {
        public string JSON { get; set; }

        public List<JSONData> Items;
    }
}
