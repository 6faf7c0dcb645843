/*
 * Holds the outcome of converting one source: its status, every output path, and which outputs and
 * folders are temporary. Callers register outputs through AddResult and scratch folders through
 * AddTemporaryFolder. Dispose, or the finalizer, deletes the temporary files and then the folders,
 * and nulls both lists. After that, AddTemporaryFolder or AddResult with temporary set will throw.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Imaging;
using System.IO;
using System.Xml.XPath;

namespace DordeRo.Converters.Plumbing
{
    public class ConversionResult : IConversionResult, IDisposable
    {
        internal string source;
        internal List<string> paths;
        internal List<string> temporaryPaths;
         internal List<string> temporaryFolders;
        internal ConversionStatus status;

        internal ConversionResult(string source, ConversionStatus status)
        {
            this.source = source;
            this.paths = new List<string>();
            this.temporaryPaths = new List<string>();
            this.temporaryFolders = new List<string>();
            this.status = status;
        }

        /// <summary>
        /// Passes false so that cleanup errors are logged and swallowed instead of being thrown
        /// from the finalizer.
        /// </summary>
        ~ConversionResult()
        {
            this.Dispose(false);
        }

        public void Dispose() 
        {
            try
            {
                this.Dispose(true);
                // Reached only when cleanup did not throw, so a failed Dispose leaves the
                // finalizer to retry the deletions that remain.
                GC.SuppressFinalize(this);
            }
            catch (Exception ex1)
            {
                Console.WriteLine("### Detected Exception in  Dispose() : 3 ###");
                Console.WriteLine(ex1.Message);
                throw;
            }
        }

        protected virtual void Dispose(bool disposing) 
        {             
            try
            {
                if (this.temporaryPaths != null)
                {
                    foreach (string path in this.temporaryPaths)
                    {
                        if (!string.IsNullOrEmpty(path) && File.Exists(path))
                        {
                            File.Delete(path);
                        }
                    }

                    // The list is nulled only after every delete succeeds, so a second Dispose
                    // skips work already done.
                    this.temporaryPaths = null;
                }

                if (this.temporaryFolders != null)
                {
                    foreach (string path in this.temporaryFolders)
                    {
                        if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
                        {
                            // The true argument removes the folder together with everything inside
                            // it.
                            Directory.Delete(path, true);
                        }
                    }
                    this.temporaryFolders = null;
                }

            }
            catch (Exception ex1)
            {
                Console.WriteLine("### Detected Exception in  Dispose() : 4 ###");
                Console.WriteLine(ex1.Message);
                if (disposing)
                {
                    throw;
                }
            }
        }

        public void AddTemporaryFolder(string path)
        {
          this.temporaryFolders.Add(path);
        }

        public void AddResult(string path, bool temporary)
        {
            // A temporary output is still listed in Paths, but its file no longer exists after
            // disposal.
            this.paths.Add(path);
            if (temporary)
            {
                this.temporaryPaths.Add(path);
            }
        }

        public string Source 
        {
            get { return this.source; }
        }

        public ReadOnlyCollection<string> Paths 
        {
            // Wraps the live list rather than a snapshot, so later AddResult calls show up in a
            // collection returned earlier.
            get { return new ReadOnlyCollection<string>(this.paths); }
        }
        
        public ConversionStatus Status 
        {
            get { return this.status; }
        }
    }
}
