/*
 * Exposes a native PDF boolean through Value; every read and write calls into native code on the
 * item handle under one shared lock, and any result other than NO_ERROR becomes an
 * InvalidOperationException.
 */
using System;
using DordeRo.Interop;
using DordeRo.Pdf.Interop;
using DordeRo.Properties;

namespace DordeRo.Pdf.Plumbing
{
    [System.Diagnostics.DebuggerDisplay("{Value}")]
    public class PdfBoolean : PdfItem
    {
        /// <summary>
        /// Being internal, instances can only be created inside this assembly.
        /// </summary>
        internal PdfBoolean()
        {
            return;
        }

        /// <summary>
        /// Gets or sets the boolean value in this PdfBoolean object.
        /// </summary>
        public bool Value
        {
            get
            {
                bool value;
                // The lock on the shared LicenseCollection.Instance serializes these native calls
                // with any other code locking that same object.
                lock (LicenseCollection.Instance)
                {
                    NativeError error = SafeNativeMethods.PdfBooleanGetValue(item, out value);
                    if (error != NativeError.NO_ERROR)
                        throw new InvalidOperationException(Resources.FrameworkError);
                }

                return value;
            }

            set
            {
                lock (LicenseCollection.Instance)
                {
                    NativeError error = SafeNativeMethods.PdfBooleanSetValue(item, value);
                    if (error != NativeError.NO_ERROR)
                        throw new InvalidOperationException(Resources.FrameworkError);
                }
            }
        }

        /// <summary>
        /// Overridden to return a string for this boolean object.
        /// </summary>
        public override string ToString()
        {
            // Reads through Value, so native failures throw here too; gives "True" or "False".
            return this.Value.ToString();
        }
    }
}
