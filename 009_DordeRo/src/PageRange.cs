/*
 * Holds a set of page numbers as an int array and converts it to and from text such as "1-3,5".
 * One of several constructors fills the array: from a PDF number array, from a document's pages
 * filtered by PageRanges flags through BuildRange, or from a raw int array that is sorted and
 * de-duplicated. TryParse and Parse turn text into a page list and pass it to that last
 * constructor. ToString, VerifyContinuous, First and Last sort the stored array in place before
 * reading it.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Text;

namespace DordeRo
{
    public class PageRange
    {
        /// <summary>
        /// Set to true at the end of each constructor path that fills array; ToArray checks it
        /// before handing the array out.
        /// </summary>
        private bool initialized = false;
        /// <summary>
        /// 1-based page numbers. BuildRange and the int[] constructor leave them ascending and free
        /// of duplicates.
        /// </summary>
        private int[] array;

        /// <summary>
        /// Elements are cast straight to PdfNumber, so any other element type fails the cast.
        /// </summary>
        internal PageRange(Pdf.Plumbing.PdfArray pdfArray)
        {
            int length = pdfArray.Count;
            // Only an even element count is accepted. An odd count leaves the range empty but
            // still marks it initialized.
            if (length % 2 != 0)
            {
                this.array = new int[0];
            }
            else
            {
                this.array = new int[length];

                for (int i = 0; i < length; i++)
                {
                    Pdf.Plumbing.PdfNumber pm1 = (Pdf.Plumbing.PdfNumber)pdfArray[i];
                    if (pm1.Value < 1)
                    {
                        // One value below 1 discards everything read so far: the array becomes
                        // empty and the loop stops.
                        this.array = new int[0];
                        break;
                    }

                    this.array[i] = (int)pm1.Value;
                }
            }

            this.initialized = true;
        }
        /// <summary>
        /// Builds the range from the pages of the document
        /// </summary>
        internal void BuildRange(Plumbing.Document document, Plumbing.PageRanges pageRangeSet)
        {
            if (document == null)
            {
                throw new ArgumentNullException("document", Properties.Resources.ArgumentNull);
            }

            // Asking for both Portrait and Landscape without Selected is treated as asking for
            // every page, so the pair is replaced by All before the unsupported-flag checks below.
            if (
                ((pageRangeSet & Plumbing.PageRanges.Portrait) != 0)
                && ((pageRangeSet & Plumbing.PageRanges.Landscape) != 0)
                && ((pageRangeSet & Plumbing.PageRanges.Selected) == 0)
            )
            {
                pageRangeSet = Plumbing.PageRanges.All;
            }

            // Portrait or Landscape still set after that collapse throws NotImplementedException,
            // and Selected throws next.
            if (((pageRangeSet & Plumbing.PageRanges.Portrait) != 0) || ((pageRangeSet & Plumbing.PageRanges.Landscape) != 0))
            {
                throw new NotImplementedException(Properties.Resources.PortraitLandscapeNotDone);
            }

            if ((pageRangeSet & Plumbing.PageRanges.Selected) != 0)
            {
                throw new NotImplementedException(Properties.Resources.SelectedNotDone);
            }

            // Current must be the only flag. Mixed with anything else it throws; alone it yields a
            // one-element range holding the catalog's current page.
            if ((pageRangeSet & Plumbing.PageRanges.Current) != 0)
            {
                if (pageRangeSet != Plumbing.PageRanges.Current)
                {
                    throw new InvalidOperationException(Properties.Resources.CurrentIsExclusive);
                }
                this.array = new int[] { document.Catalog.CurrentPage };
                this.initialized = true;
                return;
            }

            // ranges has one slot per page, and a slot stays 0 when its page is not chosen. count
            // tracks the chosen slots so the final array can be sized exactly.
            int n = document.Catalog.Pages.PageCount;
            int[] ranges = new int[n];
            int count = 0;

            for (int i = 0, page = 1; i < n; i++, page++)
            {
                // Only the exact value All takes every page; otherwise a page is taken when its
                // parity matches an Odd or Even flag, and with neither flag the range ends up
                // empty. Example: 5 pages with Odd gives ranges [1,0,3,0,5] and count 3.
                if (pageRangeSet == Plumbing.PageRanges.All)
                {
                    ranges[i] = page;
                    ++count;
                    continue;
                }
                if (((pageRangeSet & Plumbing.PageRanges.Odd) != 0) && (page % 2) == 1)
                {
                    ranges[i] = page;
                    ++count;
                    continue;
                }
                if (((pageRangeSet & Plumbing.PageRanges.Even) != 0) && (page % 2) == 0)
                {
                    ranges[i] = page;
                    ++count;
                    continue;
                }
            }

            // Compacts the non-zero slots in page order, so the 5-page Odd example becomes
            // [1,3,5].
            this.array = new int[count];
            for (int i = 0, index = 0; i < n; i++)
            {
                if (ranges[i] > 0)
                {
                    this.array[index] = ranges[i];
                    ++index;
                }
            }

            this.initialized = true;
        }
        public PageRange(Plumbing.Document document)
        {
            this.BuildRange(document, Plumbing.PageRanges.All);
        }
        /// <summary>
        /// Throws for a null document, for Portrait, Landscape or Selected flags, and for Current
        /// mixed with other flags, as BuildRange does.
        /// </summary>
        public PageRange(Plumbing.Document document, Plumbing.PageRanges pageRangeSet)
        {
            this.BuildRange(document, pageRangeSet);
        }
        /// <summary>
        /// Sorts the caller's array in place and overwrites duplicates in it with 0, so the array
        /// passed in is changed. Sorting puts any value of 0 or below first, so such a value throws
        /// before any de-duplication happens.
        /// </summary>
        public PageRange(int[] range)
        {
            Array.Sort(range);
            int p = 0;
            int n = 0;
            // Find how many uniques in array....
            for (int i = 0; i < range.Length; i++)
            {
                if (range[i] <= 0)
                {
                    throw new InvalidOperationException(Properties.Resources.NegativePage);
                }
                // After sorting, duplicates sit next to each other, so comparing with the previous
                // distinct value p finds them; p can start at 0 because non-positive values have
                // already thrown. Example: [3,1,3] sorts to [1,3,3], becomes [1,3,0] with n=2, and
                // [1,3] is stored.
                if (range[i] == p)
                {
                    range[i] = 0;
                }
                else
                {
                    p = range[i];
                    ++n;
                }
            }

            // Build the range....
            this.array = new int[n];
            // Copies only the non-zero entries, which are exactly the distinct values in ascending
            // order.
            int index = 0;
            for (int i = 0; i < range.Length; i++)
            {
                if (range[i] > 0)
                {
                    this.array[index] = range[i];
                    ++index;
                }
            }

            this.initialized = true;
        }

        /// <summary>
        /// Try to parse a string value into a page range
        /// </summary>
        /// <param name="range">The textual representation of the range of pages</param>
        /// <param name="pageRange">A reference to the page range</param>
        /// <returns>True if the type has been parsed and pageRange contains a pagerange, otherwise false</returns>
        public static bool TryParse(string range, out PageRange pageRange)
        {
            // success starts true and is cleared by any unparsable or non-positive piece. Input
            // that yields no pages also ends false.
            bool success = true;

            // Assume unsuccessful
            pageRange = null;

            // Create a list, which will contain our page numbers
            List<int> pages = new List<int>();

            // Remove empty spaces
            range = range.Replace(" ", "");

            // StringBuilder which will hold the range
            StringBuilder sb = new StringBuilder();

            // Scan through the range and filter out any bad characters (i.e. a-zA-Z and other weird stuff)
            for (int i = 0; i < range.Length; i++)
            {
                // Only digits, commas and dashes survive; every other character is dropped
                // silently, so "p1-3" reads as "1-3".
                char c = range[i];
                switch (c)
                {
                    // A separator is kept only when a next character exists and is not another
                    // separator, so doubled and trailing separators vanish: "1,,3-" filters to
                    // "1,3".
                    case ',':
                    case '-':
                        {
                            // Check if the next character is valid
                            if (i + 1 < range.Length && range[i + 1] != ',' && range[i + 1] != '-')
                            {
                                sb.Append(c);
                            }
                        }
                        break;
                    case '0':
                    case '1':
                    case '2':
                    case '3':
                    case '4':
                    case '5':
                    case '6':
                    case '7':
                    case '8':
                    case '9':
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }

            if (sb.Length > 0)
            {
                // PageRanges should *not* start with comma's or dash
                if (sb[0] == ',') sb.Remove(0, 1);
                if (sb[0] == '-') sb.Remove(0, 1);

                sb.Append(',');

                int oldPos = 0;
                int pos = 0;
                range = sb.ToString();

                // Each pass takes the text between oldPos and the next comma as one segment, then
                // moves oldPos past that comma.
                while ((pos = range.IndexOf(',', oldPos)) != -1)
                {
                    // Get a range, since we've standardized it with a comma, we don't have to worry about the last value
                    string subString = range.Substring(oldPos, pos - oldPos);

                    // Set pos to next
                    oldPos = pos + 1;

                    // Let's see what we've got
                    int dash;
                    // Everything after the first dash must parse as one int, so "1-2-3" fails the
                    // parse.
                    if ((dash = subString.IndexOf('-', 0)) != -1)
                    {
                        // We've got a page range, i.e. 10-45

                        if (!int.TryParse(subString.Substring(0, dash), out int page1))
                        {
                            success = false;
                            break;
                        }

                        if (!int.TryParse(subString.Substring(dash + 1), out int page2))
                        {
                            success = false;
                            break;
                        }

                        // Ordering is everything...
                        if (page1 > page2)
                        {
                            // Reversed spans are accepted by swapping the ends, so "5-3" yields
                            // pages 3, 4 and 5.
                            int tmp = page1;
                            page1 = page2;
                            page2 = tmp;
                        }

                        // Verify that the pages are positive
                        if (page1 < 1 || page2 < 1)
                        {
                            // A non-positive end, as in "0-4", fails the whole parse and stops the
                            // scan.
                            success = false;
                            break;
                        }

                        // Add all pages
                        while (page1 <= page2)
                        {
                            // Adds every page of the span, both ends included. Duplicates across
                            // segments are left for the PageRange constructor to drop.
                            pages.Add(page1++);
                        }
                    }
                    else
                    {
                        // We've got single entry, i.e. 10
                        success = int.TryParse(subString, out int page1);

                        // A single entry that int.TryParse rejects, such as one too large for an
                        // int, stops the scan with failure.
                        if (!success) break;

                        // Verify that the page numbers are positive
                        if (page1 > 0)
                        {
                            pages.Add(page1);
                        }
                        else
                        {
                            // A zero entry clears success without breaking, so later segments are
                            // still read.
                            success = false;
                        }

                    }
                }

            }

            // Check for 0 pages found
            if (pages.Count == 0)
            {
                // pageRange stays null when no page was collected. When pages were collected it is
                // built even if success is false, so callers must check the return value.
                success = false;
            }
            else
            {
                // Sort pages
                pages.Sort();

                // Set out variable, convert to array
                pageRange = new PageRange(pages.ToArray());
            }

            return success;
        }


        /// <summary>
        /// Parse a string value
        /// </summary>
        /// <param name="range">The string value representation of a PageRange</param>
        /// <returns>The parsed PageRange</returns>
        /// <exception cref="System.InvalidOperationException">Thrown if the parse failed</exception>
        public static PageRange Parse(string range)
        {
            PageRange pr;
            // Throws whenever TryParse returns false, even if TryParse built a partial range.
            if (!TryParse(range, out pr))
            {
                throw new InvalidOperationException(Properties.Resources.ErrorParsingPageRange);
            }
            return pr;
        }

        /// <summary>
        /// Return a textual representation of the page range
        /// </summary>
        /// <returns>A textual representation of the page range</returns>
        public override string ToString()
        {
            // Sorts the stored array in place. last holds the previous page while a run can still
            // grow, and becomes 0 after a run is closed with "-b", so the next page starts a new
            // item. An empty array gives an empty string.
            Array.Sort(this.array);
            StringBuilder sb = new StringBuilder();
            int last = 0;
            for (int i = 0; i < this.array.Length; i++)
            {
                int j = i + 1;
                bool isLast = (j >= this.array.Length);
                int current = this.array[i];
                string part = "";
                if (last == 0)
                {
                    if (sb.Length > 0)
                    {
                        part = string.Format(System.Globalization.CultureInfo.InvariantCulture, ",{0}", current);
                    }
                    else
                    {
                        part = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", current);
                    }
                    last = current;
                    sb.Append(part);
                }
                else if (!isLast)
                {
                    int next = this.array[j];
                    // A page with neighbours on both sides lies inside a run and writes nothing.
                    // Example: [1,2,3,5] writes "1", skips 2, closes with "-3", then adds ",5",
                    // giving "1-3,5".
                    if (last == (current - 1) && next == (current + 1))
                    {
                        last = current;
                        continue;
                    }
                    // A page that follows its predecessor but lacks a successor closes the run.
                    // Otherwise it is written as a single item that may start the next run, so
                    // [1,2,4] gives "1-2,4".
                    if (last == (current - 1))
                    {
                        part = string.Format(System.Globalization.CultureInfo.InvariantCulture, "-{0}", current);
                        last = 0;
                    }
                    else
                    {
                        part = string.Format(System.Globalization.CultureInfo.InvariantCulture, ",{0}", current);
                        last = current;
                    }
                    sb.Append(part);
                }
                else
                {
                    // The final page either closes an open run or is added as a single item: [1,2]
                    // gives "1-2" and [1,3] gives "1,3".
                    if (last == (current - 1))
                    {
                        part = string.Format(System.Globalization.CultureInfo.InvariantCulture, "-{0}", current);
                        last = 0;
                    }
                    else
                    {
                        part = string.Format(System.Globalization.CultureInfo.InvariantCulture, ",{0}", current);
                        last = current;
                    }
                    sb.Append(part);
                }
            }
            return sb.ToString();
        }

        /// <returns>All pages in this PageRange as an array</returns>
        public int[] ToArray()
        {
            // Returns the stored array itself rather than a copy, so changes made by the caller
            // alter this range.
            if (!this.initialized)
            {
                throw new InvalidOperationException(Properties.Resources.PageRangeNotSet);
            }
            return this.array;
        }

        internal void ExtractPdfArray(Pdf.Plumbing.PdfArray pdfArray)
        {
            if (!this.initialized)
            {
                throw new InvalidOperationException(Properties.Resources.PageRangeNotSet);
            }
            throw new InvalidOperationException(Properties.Resources.NotImplemented);
        }
        /// <summary>
        /// Tells whether range is just a consequtive group of pages.
        /// </summary>
        /// <returns>True if converterd needs a range that is consequetive.</returns>
        internal bool VerifyContinuous()
        {
            // Sorts the array in place, then requires each element to be exactly one more than the
            // one before. An empty array gives false, and a repeated page breaks continuity:
            // [6,4,5] passes as [4,5,6], while [4,6] and [4,4,5] fail.
            bool success = false;
            if (this.array != null && this.array.Length > 0)
            {
                Array.Sort(this.array);
                int last = this.array[0];
                int i = 0;
                success = true;
                while (i < this.array.Length - 1)
                {
                    ++i;
                    if ((last + 1) != this.array[i])
                    {
                        success = false;
                        break;
                    }
                    last = this.array[i];
                }
            }
            return success;
        }

        /// <summary>
        /// What is the first page?
        /// </summary>
        public int First
        {
            get
            {
                // Answers only for a non-empty, continuous range; anything else throws, the empty
                // range included.
                if (!this.VerifyContinuous())
                {
                    throw new InvalidOperationException(Properties.Resources.RangeNotContinuous);
                }
                return this.array[0];
            }
        }

        /// <summary>
        /// What is the last page?
        /// </summary>
        public int Last
        {
            get
            {
                // Same continuity guard as First, so [4,5,6] gives 6 and [4,6] throws.
                if (!this.VerifyContinuous())
                {
                    throw new InvalidOperationException(Properties.Resources.RangeNotContinuous);
                }
                return this.array[this.array.Length - 1];
            }
        }
        /// <summary>
        /// How many pages are in range?
        /// </summary>
        public int Count
        {
            get
            {
                // Counts the stored entries and needs no continuity. An array from the PdfArray
                // constructor may hold repeats, which are counted too.
                return this.array.Length;
            }
        }
    }
}
