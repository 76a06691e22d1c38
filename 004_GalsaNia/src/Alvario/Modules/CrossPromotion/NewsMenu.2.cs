/*
 * Fetches news articles and rebuilds the GridGO list with one NewsContainer per article, turning
 * each article's XML body into TextMeshPro rich text plus image and video thumbnail children.
 * ApplyJSONData spawns a container and stores it in the shared tempContainer field. The teaser and
 * everything ProcessXMLCode emits go through AddText and AddImage, which write only to that field,
 * so an article is fully processed before the next container is assigned. Containers whose body
 * fails to parse are destroyed once all articles are built. Image aspect fixes run a frame later,
 * or on the next enable if the menu is inactive.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.Modules.CrossPromotion
{
    public class NewsMenu : CrossPromotionMenu
    {
        /// <summary>
        /// Replaced on every ProcessXMLCode call, so only the most recently parsed article body is
        /// held here.
        /// </summary>
        protected XmlDocument xmlDoc;
        protected XmlNodeList rootNodeList;
        protected XmlNodeList childNodeList;

        /// <summary>
        /// Output target of AddText and AddImage: whichever container was assigned last receives
        /// all text and images, so it is set before each article is processed.
        /// </summary>
        protected NewsContainer tempContainer;
        /// <summary>
        /// Filled by the download started in BuildURLForJSONData; ApplyJSONData reads its Items
        /// directly rather than the list argument it is given.
        /// </summary>
        protected NewsArticleList newsArticleList = new NewsArticleList();

        /// <summary>
        /// Set when UpdateContainerLayout is called while the menu is inactive, because a coroutine
        /// cannot be started on an inactive object; OnEnable runs the update once and clears the
        /// flag.
        /// </summary>
        protected bool updateContainerLayoutOnEnable;

        /// <summary>
        /// Containers whose article body could not be parsed, collected during the build loop and
        /// emptied after it.
        /// </summary>
        protected List<NewsContainer> corruptedNewsContainers = new List<NewsContainer>();

        private void OnEnable()
        {
            if (updateContainerLayoutOnEnable)
            {
                // The override ignores its argument, so the value passed here has no effect on the
                // result.
                UpdateContainerLayout(true);
                updateContainerLayoutOnEnable = false;
            }
        }

        public override void BuildURLForJSONData()
        {
            // For Language "de" the URL is BaseURL followed directly by "mobilenews?lang=de", so
            // BaseURL must supply its own trailing separator.
            URL = BaseURL + "mobilenews" + "?lang=" + Language;
            StartCoroutine(DownloadJSONData(this, newsArticleList, URL));
        }

        public override void ApplyJSONData(JSONDataList list)
        {
            #region Neuaufbau der GridGO Children
            // Every existing child is destroyed first so a refresh does not stack a second copy of
            // the articles; Unity defers Destroy to the end of the frame, so the old children
            // still exist during this method.
            foreach (Transform child in GridGO.transform)
            {
                Destroy(child.gameObject);
            }

            for (int i = 0; i < newsArticleList.Items.Count; i++)
            {
                // Assigning tempContainer here routes the teaser below and the parsed body into
                // this new container.
                tempContainer = SpawnContainer().GetComponent<NewsContainer>();

                // The icon loads in its own coroutine, so the text below is filled in before the
                // image arrives.
                StartCoroutine(LoadImageFromCacheOrDownload(tempContainer.ImageCom, newsArticleList.Items[i].icon));
                tempContainer.DateString = newsArticleList.Items[i].date;
                tempContainer.TitleString = "<b>" + newsArticleList.Items[i].title + "</b>";
                // The teaser is the first thing in CurrentText, in bold and followed by a newline,
                // ahead of the parsed body.
                AddText("<b>" + newsArticleList.Items[i].teaser + "</b>\n");
                // A parse failure does not throw here; it only adds this container to
                // corruptedNewsContainers.
                ProcessXMLCode(tempContainer, newsArticleList.Items[i].html);
            }

            // Removal happens after the build loop, so the spawn loop never sees a destroyed
            // container; each failed container is destroyed even though its teaser text was
            // already added.
            while (corruptedNewsContainers.Count > 0)
            {
                tempContainer = corruptedNewsContainers[0];
                corruptedNewsContainers.Remove(corruptedNewsContainers[0]);
                Destroy(tempContainer.gameObject);
            }

            Refreshing = false;
            #endregion
        }

        /// <summary>
        /// Parses one article body and walks every element named article in it, appending to
        /// newsContainer. LoadXml requires well-formed XML, so markup with an unclosed tag such as
        /// a bare br makes the whole container count as corrupted. A body without any article
        /// element parses but appends nothing.
        /// </summary>
        public void ProcessXMLCode(NewsContainer newsContainer, String xmlString)
        {
            // Assigned again so that a direct caller also routes output to the given container.
            tempContainer = newsContainer;
            //XML Stuff
            // create document instance using XML text
            xmlDoc = new XmlDocument();		// create an xml document object
            try
            {
                xmlDoc.LoadXml(xmlString);		// load the text into xml parser
                rootNodeList = xmlDoc.GetElementsByTagName("article");
            }
            catch (Exception)
            {
                corruptedNewsContainers.Add(newsContainer);
                return;
            }


            #region Pre-Process
            // Each article element is walked depth-first in document order.
            foreach (XmlNode node in rootNodeList)
            {
                ProcessXMLCodeRecursively(node);
            }
            #endregion
        }

        /// <summary>
        /// Depth-first walk in which only leaf nodes produce output, so text runs, line breaks,
        /// iframes and images are appended in reading order. No formatting is emitted on entering
        /// an element; instead each text leaf rebuilds the opening and closing tags of its
        /// ancestors through GetAncestorTagsHalf.
        /// </summary>
        public void ProcessXMLCodeRecursively(XmlNode node)
        {
            #region Only ChildNodes
            if (node.HasChildNodes)
            {
                switch (node.Name)
                {
                    // An input, o or w element that has children is skipped together with
                    // everything inside it; without children it reaches the leaf branch and emits
                    // nothing.
                    case "input": //skip          
                        break;
                    case "o": //skip        
                        break;
                    case "w": //skip          
                        break;
                    // Descends exactly like the default case.
                    case "td": // <td>bla</td>
                        if (node.HasChildNodes)
                        {
                            foreach (XmlNode childNode in node.ChildNodes)
                            {
                                ProcessXMLCodeRecursively(childNode);
                            }
                        }
                        break;
                    default:
                        foreach (XmlNode childNode in node.ChildNodes)
                        {
                            ProcessXMLCodeRecursively(childNode);
                        }
                        break;
                }
            }
            #endregion

            #region Only Nodes without children
            else
            {
                // Comment nodes are leaves named "#comment" and contribute nothing.
                if (node.Name.Contains("#comment"))
                {
                    return;
                }

                switch (node.Name)
                {
                    // For <article><p><b>Hi</b></p></article> the text is the first and last child
                    // at every level, so the prefix climbs to p ("\n") and b ("<b>") and the
                    // suffix closes them, giving "\n<b>Hi</b>\n".
                    case "#text":
                        AddText(GetAncestorTagsHalf(node, true, 0) + node.InnerText + GetAncestorTagsHalf(node, false, 0));
                        break;
                    case "br":
                        AddText("\n");
                        break;
                    case "iframe":
                        AddVideo(node);
                        break;
                    case "img":
                        // An image inside a link takes the link's href as its click target; the
                        // search starts at the parent, so the img itself is never matched.
                        if (GetAncestorXMLNodeWithName(node.ParentNode, "a") != null)
                        {
                            AddImage(GetImageUrl(node), GetLinkUrl(GetAncestorXMLNodeWithName(node.ParentNode, "a")), false);
                        }
                        else
                        {
                            AddImage(GetImageUrl(node), string.Empty, false);
                        }
                        break;
                    default:
                        break;
                }
            }
            #endregion
        }

        /// <summary>
        /// Builds one side of the markup around node. When opening, it climbs while node is the
        /// first child of its parent or directly follows an img, and puts the ancestors' opening
        /// halves outermost first; when closing, it climbs while node is the last child or directly
        /// precedes an img, and appends closing halves innermost first. So each ancestor's tag
        /// appears once, at its first or last text boundary, not around every leaf. The level given
        /// to GetTagHalf is 2 at a first (opening) or last (closing) child, otherwise the number of
        /// steps climbed, 0 at the start node.
        /// </summary>
        public String GetAncestorTagsHalf(XmlNode node, bool opening, int level)
        {
            return
                (opening && HasParentXMLNode(node) &&
                     (IsFirstXMLNode(node) || (!IsFirstXMLNode(node) && IsImage(node.PreviousSibling)))
                    ? GetAncestorTagsHalf(node.ParentNode, opening, level + 1)
                    : string.Empty)
                +
                GetTagHalf(node, opening, ((opening && IsFirstXMLNode(node)) || (!opening && IsLastXMLNode(node))) ? 2 : level)
                +
                (!opening && HasParentXMLNode(node) && (IsLastXMLNode(node) || (!IsLastXMLNode(node) && IsImage(node.NextSibling)))
                    ? GetAncestorTagsHalf(node.ParentNode, opening,level + 1)
                    : string.Empty);
        }

        /// <summary>
        /// Maps one element to its TextMeshPro rich-text half. Inline elements (a, b, i, em,
        /// strong, u, strike, font, center, h1 to h6) map to matching open and close tags; p, div,
        /// blockquote and code give a newline on either side only when level is above 0; list and
        /// table elements add newlines and indents. Unlisted elements and the #text, #document and
        /// article nodes give an empty string.
        /// </summary>
        public String GetTagHalf(XmlNode node, bool opening, int level)
        {
            switch (node.Name)
            {
                default:
                    return string.Empty;
                case "#document":
                    return string.Empty;
                case "#text":
                    return string.Empty;
                case "a":
                    // The href becomes the TMP link ID, which TextHelper opens as a URL when the
                    // link is clicked.
                    return (opening ? "<link=" + GetLinkUrl(node) + "><color=\"blue\">" : "</color></link>");
                case "article":
                    return string.Empty;
                case "b":
                    return (opening ? "<b>" : "</b>");
                case "blockquote":
                    return (level > 0 ? "\n" : string.Empty);
                case "center":
                    return (opening ? "<align=\"center\">" : "</align>");
                case "code":
                    return (level > 0 ? "\n" : string.Empty);
                case "dd":
                    // dd only indents on opening and adds nothing on closing.
                    return (opening ? "<space=15em>" : string.Empty);
                case "div":
                    return (level > 0 ? "\n" : string.Empty);
                case "dl":
                    return (opening ? "\n" : string.Empty);
                case "dt":
                    // A dt that is the first child gets no newline, so it does not add a second
                    // one after the newline dl already opened with.
                    return (opening ? IsFirstXMLNode(node) ? string.Empty : "\n" : string.Empty);
                case "em":
                    return (opening ? "<i>" : "</i>");
                case "font":
                    // Only a font with a color attribute produces tags; the attribute value is
                    // inserted as written.
                    return (node.Attributes["color"] != null ? (opening ? "<color=\"" + node.Attributes["color"].Value + "\">" : "</color>") : string.Empty);
                case "h1":
                    // Heading sizes step down by one from 26 for h1 to 21 for h6, all in bold.
                    return (opening ? "<size=26><b>" : "</b></size>");
				case "h2":
					return (opening ? "<size=25><b>" : "</b></size>");
				case "h3":
					return (opening ? "<size=24><b>" : "</b></size>");
				case "h4":
					return (opening ? "<size=23><b>" : "</b></size>");
				case "h5":
					return (opening ? "<size=22><b>" : "</b></size>");
				case "h6":
					return (opening ? "<size=21><b>" : "</b></size>");
                case "i":
                    return (opening ? "<i>" : "</i>");
                // Items of an ol get a right-aligned number, items of a ul get a dash, and any
                // other li gets nothing; closing ends the indent and adds a newline unless the
                // item is the last sibling.
                case "li":
                    // Example: item 3 of an ol with 12 child nodes gets space 5 + 2.3 * (2 - 1) =
                    // 7.3em, then "3.", then an indent of 10em per list depth, then an extra 2 * 2
                    // - 2 = 2em space; item 10 gets only the 5em space, so one- and two-digit
                    // numbers line up.
                    return (node.ParentNode.Name == "ol"
                        ? (opening ? "<space=" + (5f + 2.3f * (node.ParentNode.ChildNodes.Count.ToString().Length - GetXMLNodeIndex(node).ToString().Length)) + "em><b>" +
                                     GetXMLNodeIndex(node) + ".</b><indent=" + (10 * GetXMLNodeListDepth(node)) + "em>" +
                                     (2 * node.ParentNode.ChildNodes.Count.ToString().Length - 2 > 0 ? "<space=" + (2 * node.ParentNode.ChildNodes.Count.ToString().Length - 2) + "em>" : string.Empty) : "</indent>" + (IsLastXMLNode(node) ? string.Empty : "\n"))
                        : (node.ParentNode.Name == "ul"
                            ? (opening ? "<space=5em><b>-</b><indent=" + (10 * GetXMLNodeListDepth(node)) + "em>" : "</indent>" + (IsLastXMLNode(node) ? string.Empty : "\n"))
                            : string.Empty)
                        );
                case "ol":
                    return (opening ? "\n" : string.Empty);
                case "p":
                    return (level > 0 ? "\n" : string.Empty);
                case "pre":
                    return (string.Empty);
				case "span":
					return (string.Empty);
                case "strike":
                    return (opening ? "<s>" : "</s>");
                case "strong":
                    return (opening ? "<b>" : "</b>");
                case "table":
                    // An empty table adds no line break.
                    return (opening && node.HasChildNodes ? "\n" : string.Empty);
                case "tbody":
                    return string.Empty;
                case "td":
                    // Every cell after the first starts on a new line, so table cells are laid out
                    // stacked rather than side by side.
                    return (opening ? (!IsFirstXMLNode(node) && node.HasChildNodes ? "\n" : string.Empty) : string.Empty);
                case "thead":
                    return string.Empty;
                case "tr":
                    // Rows likewise start on a new line after the first, and only when they have
                    // children.
                    return (opening ? (!IsFirstXMLNode(node) && node.HasChildNodes ? "\n" : string.Empty) : string.Empty);
                case "u":
                    return (opening ? "<u>" : "</u>");
                case "ul":
                    return (opening ? "\n" : string.Empty);
            }
        }

        /// <summary>
        /// While tempContainer is null the text is dropped.
        /// </summary>
        public void AddText(String text)
        {
            if (tempContainer != null)
            {
                tempContainer.CurrentText += text;
            }
        }

        /// <summary>
        /// The newline ends the current text line before the image is created; the container
        /// receives this menu, the image source, the click target (empty when the img has no
        /// enclosing a) and the overlay flag, which only video thumbnails set.
        /// </summary>
        public void AddImage(string imageURL, string url, bool showOverlay)
        {
            AddText("\n");

            if (tempContainer != null)
            {
                tempContainer.CreateImage(this, imageURL, url, showOverlay);
            }
        }

        /// <summary>
        /// Turns an iframe into a clickable thumbnail. The src is normalised to an https URL; for a
        /// youtube.com or youtu.be host the video id is read from the v query entry or, without a
        /// query, from the last path segment, and the img.youtube.com maxresdefault image is added.
        /// The thumbnail links to the src exactly as written in the attribute. An iframe without
        /// src, or with any other host, adds nothing.
        /// </summary>
        public void AddVideo(XmlNode node)
        {
            if (node.Attributes["src"] != null)
            {
                String url = node.Attributes["src"].Value;
                if (!url.Contains("https"))
                {
                    if (url.Contains("http"))
                    {
                        url.Replace("http", "https");
                    }
                    else if (url.Contains("//www."))
                    {
                        url = "https:" + url;
                    }
                    else if (url.Contains("www."))
                    {
                        url = "https://" + url;
                    }
                    else
                    {
                        url = "https://www." + url;
                    }
                }
                Uri uri = new Uri(url);
                if (!string.IsNullOrEmpty(uri.Host))
                {
                    string[] hostNames = uri.Host.Split('.');
                    Array.Reverse(hostNames);
                    if (hostNames[1] == "youtube" || (hostNames[1] == "youtu" && hostNames[0] == "be"))
                    {
                        if (!string.IsNullOrEmpty(uri.Query))
                        {
                            // Query starts with '?', which is removed before splitting; for
                            // "?v=abc&t=10" the entries are "v=abc" and "t=10", and the first v
                            // entry gives id "abc".
                            String uriQuery = uri.Query.Substring(uri.Query.IndexOf('?') + 1);
                            String[] uriQueryEntries = uriQuery.Split('&');

                            foreach (String keyValue in uriQueryEntries)
                            {
                                String[] keyValueArray = keyValue.Split('=');
                                // Entries without exactly one '=' are skipped.
                                if (keyValueArray.Length == 2)
                                {
                                    if (keyValueArray[0] == "v")
                                    {
                                        AddImage("https://img.youtube.com/vi/" + keyValueArray[1] + "/maxresdefault.jpg", node.Attributes["src"].Value, true);
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Embed or short URLs such as youtube.com/embed/abc or youtu.be/abc
                            // carry the id as the last path segment.
                            AddImage("https://img.youtube.com/vi/" + uri.Segments[uri.Segments.Length - 1] + "/maxresdefault.jpg", node.Attributes["src"].Value, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starting the coroutine on an inactive object is not possible, so the work is deferred to
        /// OnEnable instead.
        /// </summary>
        public override void UpdateContainerLayout(bool orientationIsLandscape)
        {
            if (this.gameObject.activeInHierarchy)
            {
                StartCoroutine(UpdateContainerLayoutHelper());
            }
            else
            {
                updateContainerLayoutOnEnable = true;
            }
        }

        /// <summary>
        /// The yield delays the work by one frame. Afterwards, only when GridGO has a
        /// VerticalLayoutGroup, every NewsImage that is a direct child of an active container body
        /// panel has its aspect ratio fixed.
        /// </summary>
        protected IEnumerator UpdateContainerLayoutHelper()
        {
            yield return null;
            if (GridGO.GetComponent<VerticalLayoutGroup>() != null)
            {
                foreach (Transform child in GridGO.transform)
                {
                    // Every direct child of GridGO is expected to carry a NewsContainer; only
                    // containers whose body panel is active are visited.
                    if (child.GetComponent<NewsContainer>().BodyPanelGO.activeInHierarchy)
                    {
                        foreach (Transform grandChild in child.GetComponent<NewsContainer>().BodyPanelGO.transform)
                        {
                            if (grandChild.GetComponent<NewsImage>() != null)
                            {
                                grandChild.GetComponent<NewsImage>().FixAspectRatio();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks node itself before climbing ParentNode and returns null past the top of the tree;
        /// callers pass node.ParentNode when the node itself must not match.
        /// </summary>
        public XmlNode GetAncestorXMLNodeWithName(XmlNode node, string name)
        {
            if (node.Name == name)
            {
                return node;
            }
            return (HasParentXMLNode(node) ? GetAncestorXMLNodeWithName(node.ParentNode, name) : null);
        }

        /// <summary>
        /// Adds 1 per two-level climb (item to its list's parent) while any ol or ul ancestor
        /// remains: an li in a top-level list gives 1, and an li in a list nested inside another li
        /// gives 2.
        /// </summary>
        public int GetXMLNodeListDepth(XmlNode node)
        {
            return (GetAncestorXMLNodeWithName(node, "ol") == null && GetAncestorXMLNodeWithName(node, "ul") == null)
                ? 0
                : (HasParentXMLNode(node) && HasParentXMLNode(node.ParentNode) ? 1 + GetXMLNodeListDepth(node.ParentNode.ParentNode) : 0);
        }

        public bool IsFirstXMLNode(XmlNode node)
        {
            return node.PreviousSibling == null;
        }

        public bool IsLastXMLNode(XmlNode node)
        {
            return node.NextSibling == null;
        }

        /// <summary>
        /// One-based position among all preceding siblings of any node type, found by recursion; a
        /// third child gives 3.
        /// </summary>
        public int GetXMLNodeIndex(XmlNode node)
        {
            return IsFirstXMLNode(node) ? 1 : 1 + GetXMLNodeIndex(node.PreviousSibling);
        }

        public bool HasParentXMLNode(XmlNode node)
        {
            return node.ParentNode != null;
        }

        public bool IsImage(XmlNode node)
        {
            return node.Name == "img";
        }

        /// <summary>
        /// Returns an empty string when the attribute is missing, and GetLinkUrl below does the
        /// same for href.
        /// </summary>
        public String GetImageUrl(XmlNode node)
        {
            return (node.Attributes["src"] != null ? node.Attributes["src"].Value : string.Empty);
        }

        public String GetLinkUrl(XmlNode node)
        {
            return (node.Attributes["href"] != null ? node.Attributes["href"].Value : string.Empty);
        }
    }
}
