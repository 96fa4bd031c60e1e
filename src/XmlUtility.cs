/*
 * Reads and edits XML files by XPath, with each file-based helper loading the whole document,
 * locating a node through SelectSingleNode, changing it in memory and saving back to the same
 * path. Overloads that take an XmlDocument hold the shared logic and leave loading and saving to
 * the caller, so several edits can be batched before one save. File overloads of the element-text
 * helpers append "/text()" to the path before delegating, while the XmlDocument overloads use the
 * path exactly as given. MoveNode spans two files and writes the destination before touching the
 * source.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.XPath;

namespace BrariVan.Utility.Common
{
    public static class XmlUtility
    {
        /// <summary>
        /// Returns null when xPath matches nothing; when it matches several nodes, the first in
        /// document order is returned.
        /// </summary>
        public static XPathNavigator SelectSingleNode(XmlDocument xmlDocument, string xPath)
        {
            XPathNavigator xPathNavigator = xmlDocument.CreateNavigator();
            xPathNavigator = xPathNavigator.SelectSingleNode(xPath);
            return xPathNavigator;
        }

        /// <summary>
        /// Returns true if the xml defines a node at the location specified by xPath.
        /// Note: it is up to the caller to ensure that xPath returns a single node.
        /// </summary>
        public static bool IsDefined(FileInfo file, string xPath)
        {
            // The file is only read here, never saved.
            XmlDocument xmlDocument = Load(file);
            XPathNavigator xPathNavigator = SelectSingleNode(xmlDocument, xPath);
            var isDefined = xPathNavigator != null;
            return isDefined;
        }

        public static XmlDocument Load(FileInfo file)
        {
            var xmlDocument = new XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities referenced by the
            // file.
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(file.FullName);
            return xmlDocument;
        }

        public static void AppendChild(FileInfo file, string xPathToParent, string child)
        {
            XmlDocument xmlDocument = Load(file);
            // The parent must exist, because the navigator is used without a null check; child is
            // XML markup parsed and added as the last child.
            XPathNavigator xPathNavigator = SelectSingleNode(xmlDocument, xPathToParent);
            xPathNavigator.AppendChild(child);
            xmlDocument.Save(file.FullName);
        }

        public static void AppendChildElement(FileInfo file, string xPathToParent, string name, string value)
        {
            XmlDocument xmlDocument = Load(file);
            XPathNavigator xPathNavigator = SelectSingleNode(xmlDocument, xPathToParent);
            // Passing null prefix and namespace creates an element with no namespace prefix, and
            // value becomes its text content.
            xPathNavigator.AppendChildElement(null, name, null, value);
            xmlDocument.Save(file.FullName);
        }

        public static string ReadAttribute(FileInfo file, string xPath)
        {
            XmlDocument xmlDocument = Load(file);
            XPathNavigator xPathNavigator = SelectSingleNode(xmlDocument, xPath);
            // xPath should select an attribute or other node whose Value is wanted; unlike
            // ReadElementText, no "/text()" is appended.
            return xPathNavigator.Value;
        }

        public static string ReadElementText(FileInfo file, string xPath)
        {
            // For example "/config/name" becomes "/config/name/text()", so the navigator lands on
            // the element's first text node.
            xPath = xPath + "/text()";
            XmlDocument xmlDocument = Load(file);
            string contents = ReadElementText(xmlDocument, xPath);
            return contents;
        }

        /// <summary>
        /// Callers must pass a path that already ends at the text node, such as one ending in
        /// "/text()".
        /// </summary>
        public static string ReadElementText(XmlDocument xmlDocument, string xPath)
        {
            XPathNavigator xPathNavigator = SelectSingleNode(xmlDocument, xPath);
            return xPathNavigator.Value;
        }

        public static void UpdateElementText(FileInfo file, string xPath, string newValue)
        {
            xPath = xPath + "/text()";
            XmlDocument xmlDocument = Load(file);
            UpdateElementText(xmlDocument, xPath, newValue);
            xmlDocument.Save(file.FullName);
        }

        public static void UpdateElementText(XmlDocument xmlDocument, string xPath, string newValue)
        {
            // An element with no text node yields null here, so only existing text can be updated.
            XPathNavigator xPathNavigator = SelectSingleNode(xmlDocument, xPath);
            xPathNavigator.SetValue(newValue);
        }

        /// <summary>
        /// Replaces a single existing value with a new value inside node denoted by xPath.
        /// </summary>
        public static void ReplaceInElementText(FileInfo file, string xPath, string oldValue, string newValue,
                                                RegexOptions options)
        {
            xPath = xPath + "/text()";
            XmlDocument xmlDocument = Load(file);
            ReplaceInElementText(xmlDocument, xPath, oldValue, newValue, options);
            xmlDocument.Save(file.FullName);
        }

        public static void ReplaceInElementText(XmlDocument xmlDocument, string xPath, string oldValue, string newValue,
                                                RegexOptions options)
        {
            XPathNavigator xPathNavigator = SelectSingleNode(xmlDocument, xPath);
            var oldValueString = xPathNavigator.Value;
            // Escaping makes oldValue literal: "a.b" matches only "a.b", not "axb". The options
            // still apply, so RegexOptions.IgnoreCase matches any casing.
            var pattern = Regex.Escape(oldValue);
            // Regex.Replace substitutes every match in the text, and newValue is not escaped, so
            // "$" sequences in it are read as substitution tokens.
            var result = Regex.Replace(oldValueString, pattern, newValue, options);
            xPathNavigator.SetValue(result);
        }

        public static void UpdateAttribute(FileInfo file, string xPath, string newValue)
        {
            XmlDocument xmlDocument = Load(file);
            XPathNavigator xPathNavigator = SelectSingleNode(xmlDocument, xPath);
            // The check runs before saving, so a path to an element throws and the file is left
            // unchanged.
            if (xPathNavigator.NodeType == XPathNodeType.Attribute)
            {
                xPathNavigator.SetValue(newValue);
            }
            else
            {
                throw new ArgumentException("xPath does not reference an attribute: " + xPath);
            }
            xmlDocument.Save(file.FullName);
        }

        public static void UpdateAttributes(FileInfo file, string xPath, string newValue)
        {
            var atLeastOneAttributeWasUpdated = false;
            XmlDocument xmlDocument = Load(file);
            XPathNavigator xPathNavigator = xmlDocument.CreateNavigator();
            // Every node the path selects is visited, unlike the single-node helpers.
            XPathNodeIterator iterator = xPathNavigator.Select(xPath);
            while (iterator.MoveNext())
            {
                if (iterator.Current.NodeType == XPathNodeType.Attribute)
                {
                    iterator.Current.SetValue(newValue);
                    atLeastOneAttributeWasUpdated = true;
                }
                else
                {
                    // Because saving happens only after the loop, throwing here leaves the file
                    // unwritten even if earlier attributes were already changed in memory.
                    throw new ArgumentException(
                        "xPath references at least one node that is not an attribute: " + xPath);
                }
            }
            // A path matching nothing updates nothing, and the file is not rewritten.
            if (atLeastOneAttributeWasUpdated)
            {
                xmlDocument.Save(file.FullName);
            }
        }

        public static void CreateAttribute(FileInfo file, string xPath, string name, string value)
        {
            XmlDocument xmlDocument = Load(file);
            XPathNavigator xPathNavigator = SelectSingleNode(xmlDocument, xPath);
            // Empty prefix and namespace URI give an unqualified attribute, and the selected node
            // must be an element.
            xPathNavigator.CreateAttribute("", name, "", value);
            xmlDocument.Save(file.FullName);
        }

        /// <summary>
        /// Returns true and outputs the first comment under the parent whose value matches the specified string; else, false and null.
        /// </summary>
        public static bool TryGetComment(XmlDocument xmlDocument, string xPathToParent, string stringToMatch,
                                         out XmlComment xmlComment)
        {
            bool foundIsMatch = false;
            XPathNavigator xPathNavigator = xmlDocument.CreateNavigator();
            // Only comments that are direct children of the parent are considered, not deeper
            // descendants.
            XPathNodeIterator iterator = xPathNavigator.Select(xPathToParent + "/comment()");
            xmlComment = null;
            stringToMatch = stringToMatch.Trim();
            while (iterator.MoveNext())
            {
                // The cast holds because the navigator was created from an XmlDocument, whose
                // nodes are XmlNode objects.
                var currentComment = (XmlComment)iterator.Current.UnderlyingObject;
                string currentCommentValue = currentComment.Value;
                if (currentCommentValue.Trim() == stringToMatch)
                {
                    foundIsMatch = true;
                    xmlComment = currentComment;
                    break;
                }
            }

            return foundIsMatch;
        }

        public static void DeleteNode(FileInfo file, string xPath)
        {
            XmlDocument xmlDocument = Load(file);
            XPathNavigator xPathNavigator = SelectSingleNode(xmlDocument, xPath);
            // A missing node is ignored, yet the file is still saved below.
            if (xPathNavigator != null)
            {
                xPathNavigator.DeleteSelf();
            }
            xmlDocument.Save(file.FullName);
        }

        [Obsolete("This method should be removed.  It is dangerous because it does an overly simple string comparison. See issue 10262.", true)]
        public static bool Contains(FileInfo file, string xPath, string value)
        {
            XmlDocument xmlDocument = Load(file);
            XPathNavigator xPathNavigator = SelectSingleNode(xmlDocument, xPath);
            var itContains = (xPathNavigator.InnerXml.Contains(value));
            return itContains;
        }

        public enum InsertPositonType
        {
            InsertAfter,
            InsertBefore
        }

        public static void InsertChild(FileInfo file, string xPathToInsertPosition, string child,
                                       InsertPositonType insertPositonType = InsertPositonType.InsertAfter)
        {
            XmlDocument xmlDocument = Load(file);
            XPathNavigator xPathNavigator = SelectSingleNode(xmlDocument, xPathToInsertPosition);
            // The child is inserted as a sibling of the selected node, after it by default.
            switch (insertPositonType)
            {
                case InsertPositonType.InsertAfter:
                    xPathNavigator.InsertAfter(child);
                    break;
                case InsertPositonType.InsertBefore:
                    xPathNavigator.InsertBefore(child);
                    break;
            }
            xmlDocument.Save(file.FullName);
        }


        public static void DeleteComment(FileInfo file, string commentInnerText)
        {
            XmlDocument xmlDocument = Load(file);
            DeleteComment(xmlDocument, commentInnerText);
            xmlDocument.Save(file.FullName);
        }

        public static void DeleteComment(XmlDocument xmlDocument, string commentInnerText)
        {
            // The search covers the whole document, and every comment with matching trimmed text
            // is removed, not just the first.
            XmlNodeList commentsNodes = xmlDocument.SelectNodes("//comment()");
            if (commentsNodes != null)
            {
                foreach (XmlNode commentNode in commentsNodes)
                {
                    if (commentNode.InnerText.Trim() == commentInnerText.Trim())
                    {
                        if (commentNode.ParentNode != null)
                        {
                            commentNode.ParentNode.RemoveChild(commentNode);
                        }
                    }
                }
            }
        }

        public static void MoveNode(FileInfo sourceFile, string sourceXPath, FileInfo destinationFile,
                                    string destinationXPath)
        {
            XmlDocument sourceXmlDocument = null;
            XPathNavigator sourceXPathNavigator = null;
            bool isMoved = false;
            try
            {
                sourceXmlDocument = Load(sourceFile);
                XmlDocument destinationXmlDocument = Load(destinationFile);
                sourceXPathNavigator = SelectSingleNode(sourceXmlDocument, sourceXPath);
                XPathNavigator destinationXPathNavigator = SelectSingleNode(destinationXmlDocument, destinationXPath);
                // InsertAfter makes the copied source subtree a sibling after the destination
                // node, not a child of it.
                destinationXPathNavigator.InsertAfter(sourceXPathNavigator);
                destinationXmlDocument.Save(destinationFile.FullName);
                // Set only after the destination save succeeds, so any earlier exception leaves
                // the source file untouched.
                isMoved = true;
            }
            finally
            {
                // The source node is deleted only once the destination file holds it.
                if (isMoved && sourceXmlDocument != null && sourceXPathNavigator != null) // be defensive
                {
                    // If this save fails, the node remains in both files.
                    sourceXPathNavigator.DeleteSelf();
                    sourceXmlDocument.Save(sourceFile.FullName);
                }
            }
        }
    }
} // end of namespace
