/*
 * Turns an XML validation report into a dictionary of problem categories and compares two such
 * reports as text. The constructor walks the report's top-level children, keeps the catalog and
 * info nodes, and groups every child of the issues node under a category key, passing each problem
 * node to PdfAProblemClass.AddProblem. Compare checks which categories appear in only one report
 * and passes those present in both to PdfAProblemClass.Compare, gathering all findings into one
 * indented string.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace DordeRo.Pdf.Reports
{
    public class PdfAResult
    {
        private XmlNode catalog;
        private XmlNode info;
        private Dictionary<string, PdfAProblemClass> classes;
        public PdfAResult(XmlNode result)
        {
            // Only direct children are scanned. If a name repeats, the later node replaces the
            // earlier one.
            XmlNode n = result.FirstChild;
            XmlNode issues = null;
            this.classes = new Dictionary<string, PdfAProblemClass>();
            while (n != null)
            {
                switch (n.Name)
                {
                    case "catalog":
                        this.catalog = n;
                        break;
                    case "info":
                        this.info = n;
                        break;
                    case "issues":
                        issues = n;
                        break;
                }
                n = n.NextSibling;
            }

            if (issues != null)
            {
                // child nodes
                n = issues.FirstChild;
                while (n != null)
                {
                    string title = n.Name;
                    // Known category element names map to camelCase keys, so "File_structure"
                    // becomes "fileStructure" and "Interactive_Forms" becomes "forms". Any other
                    // name is used unchanged.
                    title = title == "Catalog" ? "catalog" : title;
                    title = title == "Metadata" ? "metadata" : title;
                    title = title == "File_structure" ? "fileStructure" : title;
                    title = title == "XObjects" ? "xObjects" : title;
                    title = title == "Color_Space" ? "colorSpace" : title;
                    title = title == "Graphic_State_Properties" ? "graphicStateProperties" : title;
                    title = title == "Fonts" ? "fonts" : title;
                    title = title == "Annotations" ? "annotations" : title;
                    title = title == "Actions" ? "actions" : title;
                    title = title == "Interactive_Forms" ? "forms" : title;

                    // Categories that appear more than once under issues share one
                    // PdfAProblemClass, so their problems are merged.
                    if (!this.classes.ContainsKey(title)) this.classes[title] = new PdfAProblemClass();

                    XmlNode problem = n.FirstChild;
                    while (problem != null)
                    {
                        // Every child of a category node is passed on as one problem.
                        this.classes[title].AddProblem(problem);
                        problem = problem.NextSibling;
                    }

                    n = n.NextSibling;
                }
            }
        }

        /// <summary>
        /// Returns the live dictionary, so callers see and can change this result's categories.
        /// </summary>
        public Dictionary<string, PdfAProblemClass> Classes
        {
            get { return this.classes; }
        }

        /// <summary>
        /// Category lines are indented two spaces and problem lines four. A comparison that finds
        /// nothing gives "  Success" instead of an empty string.
        /// </summary>
        public string Compare(PdfAResult other, bool showWarnings)
        {
            string output = string.Empty;

            // find in other
            foreach (KeyValuePair<string, PdfAProblemClass> otherEntry in other.Classes)
            {
                // Categories found only in the other report have warnings filtered out unless
                // showWarnings is set. Their header is written only when at least one problem
                // passes that filter.
                if (!Classes.ContainsKey(otherEntry.Key))
                {
                    string key = string.Empty;
                    foreach (PdfAProblem problem in otherEntry.Value.Problems)
                    {
                        if (problem.Severity != "warning" || showWarnings)
                        {
                            key += "    " + problem.ToString() + ": " + problem.Description + Environment.NewLine;
                        }
                    }

                    if (!String.IsNullOrEmpty(key))
                    {
                        output += "  '" + otherEntry.Key + "' problems found in 2nd report but missing from 1st report" + Environment.NewLine + key;
                    }
                }
            }

            // find in this
            foreach (KeyValuePair<string, PdfAProblemClass> entry in classes)
            {
                // Categories found in both reports are compared by PdfAProblemClass.Compare, and
                // its text appears under an Unmatched header only when it is non-empty.
                if (other.Classes.ContainsKey(entry.Key))
                {
                    string other2 = entry.Value.Compare(other.Classes[entry.Key], showWarnings);
                    if (!String.IsNullOrEmpty(other2))
                    {
                        output += "  Unmatched '" + entry.Key + "' issues:" + Environment.NewLine;
                        output += other2;
                    }
                }
                else
                {
                    // Categories found only in this report list every problem, with no severity
                    // filter applied.
                    output += "  '" + entry.Key + "' problems found in 1st report but missing from 2nd report" + Environment.NewLine;
                    foreach (PdfAProblem problem in entry.Value.Problems)
                    {
                        output += "    " + problem.ToString() + ": " + problem.Description + Environment.NewLine;
                    }
                }
            }

            if (String.IsNullOrEmpty(output))
            {
                output = "  Success" + Environment.NewLine;
            }
            return output;
        }
    }
}
