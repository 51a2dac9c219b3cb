/*
 * Builds the bracketed line of optional details shown for a chunk, using a MAXQDA XML export.
 * Source looks up a document's name by its id under /MAXQDA/DOCUMENTS. optionalParameter reads
 * labels from /MAXQDA/STRINGS, formats each requested piece with its own trailing ";" and calls
 * Source when the document name is wanted. It then joins the chosen pieces in a fixed order
 * between "[" and "]".
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;

namespace SmartPublisher
{
    partial class CReportCreator
    {
        /// <summary>
        /// Scans the DOCUMENT children in document order and takes the first whose id equals
        /// nummer. It returns that document's name with ";" appended, or "" when no DOCUMENTS node
        /// or no matching id exists.
        /// </summary>
        private string Source(XmlDocument xmlDoc, string nummer)
        {
            /*  This method returns the source of the chunk which is choosed by the user.
             */
            string result = "";
            XmlNode allDocuments = xmlDoc.SelectSingleNode("/MAXQDA/DOCUMENTS");
            if (allDocuments != null)
            {
                foreach (XmlNode document in allDocuments.ChildNodes)
                {
                    // The id is compared as plain text, so nummer "7" matches id="7" but not
                    // id="07". Only elements named DOCUMENT are checked for attributes.
                    if (document.Name == "DOCUMENT" && document.Attributes["id"].Value == nummer)
                    {
                        result = document.Attributes["name"].Value + ";";
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The text arguments are raw values and the Boolean flags pick which pieces appear. Output
        /// order is always document name, position, variables, author, date, weight, whatever the
        /// argument order. The source flag controls the paragraph range, while documentBool
        /// controls the document name. The list holds the variable ids to print.
        /// </summary>
        private string optionalParameter(XmlDocument xmlDoc, string date, string docID, string pos1, string pos2, string author, string weight, Boolean documentBool, Boolean source, Boolean timestamp, Boolean wightscore, Boolean authorbool, Boolean variables, List<string> list)
        {
            /*  This method returns the optional lines.
             *  Such as source, date, variables, author and weightscore and paragraph.
             */
            XmlNode strings = xmlDoc.SelectSingleNode("/MAXQDA/STRINGS");
            string result = "";
            // These labels are used unless a STRINGS entry with one of the three fixed ids below
            // replaces them.
            string para = "Paragraph";
            string auth = "Author";
            string weigh = "Weight score";
            string position = "";
            string variablesVar = "";

            foreach (XmlNode node in strings.ChildNodes)
            {
                if(node.Attributes["id"].Value == "102427")
                {
                    para = node.InnerText;
                }
                if (node.Attributes["id"].Value == "102430")
                {
                    auth = node.InnerText;
                }
                if (node.Attributes["id"].Value == "102431")
                {
                    weigh = node.InnerText;
                }
            }

            // Each non-empty value gets its own ";" terminator here, so the later joins only add
            // spaces. Empty values stay empty.
            if (date != "")
            {
                date = date + ";";
            }
            if(author != "")
            {
                author = auth+": "+author+";";
            }
            if (weight != "")
            {
                weight = weigh + ": " + weight + ";";
            }
            // A position is written only when both bounds are given, e.g. pos1 "3" and pos2 "5"
            // give "Paragraph: 3-5;".
            if (pos1 != "" && pos2 != "")
            {
                position = para+": "+ pos1 + "-" + pos2 + ";";
            }
            if(list.Count != 0)
            {
                // Two characters are seeded so the two-character cut below never goes negative. If
                // no variable matches, the seed is what gets cut, leaving just ";"; otherwise the
                // seed is trimmed off the front.
                variablesVar = "  ";
            }

            XmlNode allDocuments = xmlDoc.SelectSingleNode("/MAXQDA/DOCUMENTS");
            if (allDocuments != null)
            {
                foreach (XmlNode document in allDocuments.ChildNodes)
                {
                    if (document.Name == "DOCUMENT" && document.Attributes["id"].Value == docID)
                    {
                        // Variables are looked for only in the document's first child, and only
                        // when that child is named VARS.
                        XmlNode vars = document.FirstChild;
                        if (vars == null)
                        {
                            variablesVar = "";
                        }
                        else
                        {
                            if (vars.Name == "VARS")
                            {
                                // Values come out in the order of the VARS children, not of the
                                // list. An id listed twice adds its value twice. Example: list
                                // {"v1","v2"} with v1 = 30 and v2 = Female builds "  30, Female,
                                // ". That becomes "30, Female" and then "30, Female;".
                                foreach (XmlNode var in vars.ChildNodes)
                                {
                                    for (int i = 0; i < list.Count; i++)
                                    {
                                        if(list[i] == var.Attributes["id"].Value)
                                        {
                                            variablesVar = variablesVar + var.InnerText + ", ";
                                        }
                                    }
                                }
                            }

                            if (list.Count != 0)
                            {
                                variablesVar = variablesVar.Substring(0, variablesVar.Length - 2).TrimStart();
                                variablesVar = variablesVar + ";";
                            }
                        }
                    }
                }
            }

            // first keeps the separating space off the front, so " " goes only before the second
            // and later requested pieces.
            Boolean first = true;
            result = "[";

            if (documentBool == true)
            {
                // Source's result already ends in ";", like every other piece.
                result = result + Source(xmlDoc, docID);
                first = false;
            }
            if (source == true)
            {
                if (first == true)
                {
                    result = result + position;
                    first = false;
                }
                else
                {
                    // A requested piece whose value is empty still gets its leading space. So a
                    // gap in the middle can leave two spaces, and only a trailing one is trimmed
                    // below.
                    result = result + " ";
                    result = result + position;
                }
            }
            if (variables == true)
            {
                if (first == true)
                {

                    result = result + variablesVar;
                    first = false;
                }
                else
                {
                    result = result + " ";
                    result = result + variablesVar;
                }
            }
            if (authorbool == true)
            {
                if (first == true)
                {
                    result = result + author;
                    first = false;
                }
                else
                {
                    result = result + " ";
                    result = result + author;
                }
            }
            if (timestamp == true)
            {
                if (first == true)
                {
                    result = result + date;
                    first = false;
                }
                else
                {
                    result = result + " ";
                    result = result + date;
                }
            }
            if (wightscore == true)
            {
                if (first == true)
                {
                    result = result + weight;
                    first = false;
                }
                else
                {
                    result = result + " ";
                    result = result + weight;
                }
            }
            // Drops the ";" ending the last piece added and the " " before an empty last piece,
            // e.g. "[Doc1; Paragraph: 3-5;" and "[Doc1; Paragraph: 3-5; " become
            // "[Doc1; Paragraph: 3-5".
            result = result.TrimEnd(' ', ';');
            // The closing "]" is appended when a piece was written; otherwise the result is "".
            if(result != "[")
            {
                // Example: "[Doc1; Paragraph: 3-5" becomes "[Doc1; Paragraph: 3-5]".
                result = result + "]";
            }
            else
            {
                result = "";
            }
            GC.Collect();
            return result;
        }
    }
}
