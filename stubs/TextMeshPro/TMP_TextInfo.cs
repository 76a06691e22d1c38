// Stands in for TextMesh Pro: the text information (characters with their boxes, and links) built from a rich text.
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

namespace TMPro
{
    /// <summary>
    /// Only the box corners are kept here; TextMesh Pro's character info also carries the
    /// character, its index, its line and more.
    /// </summary>
    public struct TMP_CharacterInfo
    {
        /// <summary>The character's box in the text's local space.</summary>
        public Vector3 bottomLeft;
        public Vector3 topRight;
    }

    public struct TMP_LinkInfo
    {
        internal string linkId;
        /// <summary>
        /// These are internal here, while TextMesh Pro exposes these indexes as public fields, so
        /// code in other assemblies can read them there but not here.
        /// </summary>
        internal int linkTextfirstCharacterIndex;
        internal int linkTextLength;

        public string GetLinkID()
        {
            return linkId;
        }
    }

    /// <summary>
    /// Tags (&lt;...&gt;) are not shown; &lt;link="id"&gt;...&lt;/link&gt; marks a link. Without font
    /// metrics each line fills the rectangle's width in equal cells and the lines share its height
    /// equally, the first line at the top.
    /// </summary>
    public class TMP_TextInfo
    {
        /// <summary>
        /// This hides every tag of this shape, whether or not its name is known; TextMesh Pro shows
        /// a tag it does not recognise as text.
        /// </summary>
        private static readonly Regex Tag = new Regex("<(/?)([A-Za-z#][^<>]*)>");
        private static readonly Regex LinkOpen = new Regex("^link\\s*=\\s*\"?([^\"]*)\"?$", RegexOptions.IgnoreCase);

        public TMP_CharacterInfo[] characterInfo;
        public int linkCount;
        public TMP_LinkInfo[] linkInfo;

        internal TMP_TextInfo(string richText, Rect rect)
        {
            var shown = new StringBuilder();
            var links = new List<TMP_LinkInfo>();
            int openLink = -1;
            int at = 0;
            foreach (Match tag in Tag.Matches(richText))
            {
                shown.Append(richText, at, tag.Index - at);
                at = tag.Index + tag.Length;
                bool closing = tag.Groups[1].Value == "/";
                string body = tag.Groups[2].Value;
                var open = LinkOpen.Match(body);
                if (!closing && open.Success)
                {
                    links.Add(new TMP_LinkInfo { linkId = open.Groups[1].Value, linkTextfirstCharacterIndex = shown.Length });
                    openLink = links.Count - 1;
                }
                else if (closing && body.Trim().ToLowerInvariant() == "link" && openLink >= 0)
                {
                    CloseLink(links, openLink, shown);
                    openLink = -1;
                }
            }
            shown.Append(richText, at, richText.Length - at);
            if (openLink >= 0)
            {
                CloseLink(links, openLink, shown);
            }

            characterInfo = Layout(shown.ToString(), rect);
            linkCount = links.Count;
            linkInfo = links.ToArray();
        }

        private static void CloseLink(List<TMP_LinkInfo> links, int index, StringBuilder shown)
        {
            var link = links[index];
            link.linkTextLength = shown.Length - link.linkTextfirstCharacterIndex;
            links[index] = link;
        }

        private static TMP_CharacterInfo[] Layout(string shown, Rect rect)
        {
            var result = new TMP_CharacterInfo[shown.Length];
            string[] lines = shown.Split('\n');
            float lineHeight = rect.height / lines.Length;
            int index = 0;
            for (int line = 0; line < lines.Length; line++)
            {
                float top = rect.y + rect.height - line * lineHeight;
                float cell = lines[line].Length > 0 ? rect.width / lines[line].Length : 0f;
                for (int i = 0; i < lines[line].Length; i++, index++)
                {
                    result[index] = new TMP_CharacterInfo
                    {
                        bottomLeft = new Vector3(rect.x + i * cell, top - lineHeight, 0f),
                        topRight = new Vector3(rect.x + (i + 1) * cell, top, 0f)
                    };
                }
                if (index < result.Length)
                {
                    // The line break itself takes no room.
                    result[index] = new TMP_CharacterInfo { bottomLeft = new Vector3(rect.x + rect.width, top - lineHeight, 0f), topRight = new Vector3(rect.x + rect.width, top - lineHeight, 0f) };
                    index++;
                }
            }
            return result;
        }
    }
}
